/*
 * Gathers static file helpers. They cover paths under the app's persistent and data folders, a
 * streaming-bundle URI per platform, and detection of a debug marker file. They also cover text
 * file reading and writing, which outside development mode encrypts with a key stored in
 * PlayerPrefs per file name. Writes and reads must run in the same mode, since one side writes
 * plain text and the other expects ciphertext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Path = System.IO.Path;

namespace SharedModule.ApplicationUtils
{
    public abstract class AppFilesManager
    {
        #region Fields And Constant

        private const string DATA_FOLDER_NAME = "network";
        private const string IMAGES_FOLDER_NAME = "images";
        private const string DEBUG_FILE_NAME = "debugFile.txt";

        /// <summary>
        /// Cache the debug-file lookup. The first call to IsExistsDebugFile fills both fields, and
        /// later calls return the stored answer even if the file appears or disappears.
        /// </summary>
        private static bool debugFileOnce;
        private static bool debugFileExist;

        #endregion

        public static string AssetsPath() => Application.dataPath;

        public static string RootPath() => Application.persistentDataPath;

        public static string DataPath() => RootPath() + "/" + DATA_FOLDER_NAME;

        /// <summary>
        /// Removes every occurrence of Assets, so C:/Proj/Assets becomes C:/Proj/. Any other part
        /// of the path containing Assets is cut too.
        /// </summary>
        public static string ProjectPath() =>
            AssetsPath()
                .Replace("Assets", "");

        public static string DataPathForFile(string fileName) => DataPath() + "/" + fileName;

        /// <summary>
        /// Get Path for images
        /// </summary>
        public static string ImagesDataPath() => RootPath() + "/" + IMAGES_FOLDER_NAME;
        
        /// <summary>
        /// Returns a file URI in the Windows and macOS editors and a jar URI inside the APK on
        /// Android. On any other platform it returns null.
        /// </summary>
        public static string StreamingBundleDataPath()
        {
            string uriPathForResources = null;

            if (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                uriPathForResources = "file:///" + Application.dataPath + "/Bundles/Content/Android/Bundles/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                uriPathForResources = "jar:file://" + Application.dataPath + "!/assets/Bundles";
            }

            return uriPathForResources;
        }

        public static bool IsExistsDebugFile()
        {
            if (!debugFileOnce)
            {
                debugFileOnce = true;
                // The file URI prefix is stripped so File.Exists receives a plain path. A null
                // bundle path gives false without touching the disk.
                debugFileExist = StreamingBundleDataPath() != null && File.Exists(Path.Combine(StreamingBundleDataPath(), DEBUG_FILE_NAME).Replace("file:///", ""));
            }
            return debugFileExist;
        }

        /// <summary>
        /// Reads the marker through WWW, which can open the jar URI that File methods cannot. The
        /// callback gets true only when the load succeeds and the text is not empty.
        /// </summary>
        public static IEnumerator ICheckDevelopmentModeAndroid(Action<bool> Callback)
        {
            string path = Path.Combine(StreamingBundleDataPath(), DEBUG_FILE_NAME);
            Debug.Log("path: " + path);

            WWW www = new WWW(path);

            while (!www.isDone)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("www.text: " + www.text);
                Callback?.Invoke(!string.IsNullOrEmpty(www.text));
            }
            else
            {
                Debug.Log("Error: " + www.error);
                Callback?.Invoke(false);
            }
            
            www.Dispose();

            yield break;
        }


        /// <summary>
        /// When relativePath is rooted, Path.Combine returns it alone and the data folder is
        /// ignored.
        /// </summary>
        public static string GetPathForExternalFile(string relativePath) =>
            Path.Combine(DataPath() + "/", relativePath);

        public static void CreateNetworkDirectory()
        {
            if (!Directory.Exists(DataPath() + "/"))
            {
                Directory.CreateDirectory(DataPath() + "/");
            }
        }

        public static void WriteTextIntoFileWithProtection(string text, string filePath)
        {
            if (!AppConstants.DevelopmentMode)
            {
                var fileName = Path.GetFileName(filePath);
                Debug.Log("Encrypting file - " + fileName);

                // The text's hash code becomes the password and is saved under "cryptodata:" plus
                // the file name only. Two files with the same name in different folders therefore
                // share one entry, and the later write replaces the key.
                var hash = text.GetHashCode().ToString();
                PlayerPrefs.SetString("cryptodata:" + fileName, hash);

                var decrypted = CryptoManager.EncryptString(text, hash);
                
                File.WriteAllBytes(filePath, decrypted);
            }
            else
            {
                File.WriteAllText(filePath, text);
            }
        }

        public static string ReadTextFromFileWithProtection(string filePath)
        {
            if (!AppConstants.DevelopmentMode)
            {
                var fileName = Path.GetFileName(filePath);
                Debug.Log("Descrypting file - " + fileName);
                
                try
                {
                    using (var streamSearcher = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        // Without a stored key the file is skipped and the method returns null.
                        var hash = PlayerPrefs.GetString("cryptodata:" + fileName);

                        if (!string.IsNullOrEmpty(hash))
                        {
                            byte[] bytes = File.ReadAllBytes(filePath);
                            streamSearcher.Read(bytes, 0, bytes.Length);
                            
                            var dest = CryptoManager.DecryptString(bytes, hash);
                            streamSearcher.Close();

                            return dest;
                        }
                        else
                        {
                            Debug.Log("Hash for file not found. File has been skipped - " + fileName);
                        }
                    }
                }
                catch (FileNotFoundException e)
                {
                    Debug.LogException(e);
                }
            }
            else
            {
                // In development mode the file is read as plain text, and a missing file throws.
                return File.ReadAllText(filePath);
            }

            return null;
        }

        /// <summary>
        /// Deletes the files in each immediate subfolder except one named exactly Log, compared
        /// case-sensitively. Files directly in path, deeper subfolders and the folders themselves
        /// are kept.
        /// </summary>
        public static void DeleteAllFilesFromFolder(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            DirectoryInfo[] directories =dir.GetDirectories();
            foreach (DirectoryInfo info in directories)
            {
                if (!info.Name.Equals("Log"))
                {
                    FileInfo[] files = info.GetFiles();
                    foreach (var fileInfo in files)
                    {
                        fileInfo.Delete();
                    }
                }
            }

        }


    }
}
