/*
 * Runs AppFilesManager against the fixture's temporary persistent folder. Application.dataPath,
 * Application.platform and AppConstants.DevelopmentMode are static, and some tests set them, so
 * the values read at construction are put back in Dispose after the fixture's own clean-up.
 * Without that, a later test would run under another platform or mode.
 */
using System.IO;
using System.Linq;
using System.Text;
using SharedModule.ApplicationUtils;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AppFilesManager: the protected text files in both modes, the folder clean-up and the path helpers.
    /// </summary>
    public class FilesTests : EngineFixture
    {
        /// <summary>
        /// The non-ASCII letters make the round trip fail if any step lost or changed the UTF-8
        /// bytes.
        /// </summary>
        private const string Text = "level 7; best 12; ünïcödé";
        private readonly string defaultDataPath = Application.dataPath;
        private readonly RuntimePlatform defaultPlatform = Application.platform;

        public override void Dispose()
        {
            base.Dispose();
            Application.dataPath = defaultDataPath;
            Application.platform = defaultPlatform;
            AppConstants.DevelopmentMode = false;
        }

        /// <summary>
        /// The network folder is created first, so the file's folder exists when the file is
        /// written.
        /// </summary>
        private static string SaveFile()
        {
            AppFilesManager.CreateNetworkDirectory();
            return AppFilesManager.DataPathForFile("save.txt");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ProtectedWriteAndReadRoundTripInEitherMode(bool isDevelopment)
        {
            AppConstants.DevelopmentMode = isDevelopment;
            var path = SaveFile();

            AppFilesManager.WriteTextIntoFileWithProtection(Text, path);

            Assert.Equal(Text, AppFilesManager.ReadTextFromFileWithProtection(path));
            // In development mode the file holds the plain UTF-8 text. Otherwise its bytes must
            // differ from that text, while the read still gives the text back.
            Assert.Equal(isDevelopment, File.ReadAllBytes(path).SequenceEqual(Encoding.UTF8.GetBytes(Text)));
        }

        [Theory]
        [InlineData(true, false)]  // the stored password is gone
        [InlineData(false, true)]  // the file is gone
        public void AProtectedReadWithoutItsHashOrFileGivesNull(bool isHashDeleted, bool isFileDeleted)
        {
            var path = SaveFile();
            AppFilesManager.WriteTextIntoFileWithProtection(Text, path);
            if (isHashDeleted)
                PlayerPrefs.DeleteKey("cryptodata:save.txt");
            if (isFileDeleted)
                File.Delete(path);

            Assert.Null(AppFilesManager.ReadTextFromFileWithProtection(path));
        }

        [Fact]
        public void DeleteAllFilesFromFolderKeepsTheLogFolderAndTheTopLevelFiles()
        {
            // Files sit at the top level, in Log, in images and in images/thumbs. Only the top
            // file and the one in Log must survive; images/a.png must go.
            var root = Path.Combine(DataFolder, "cache");
            foreach (var folder in new[] { "Log", "images", Path.Combine("images", "thumbs") })
                Directory.CreateDirectory(Path.Combine(root, folder));
            var files = new[] { "top.txt", Path.Combine("Log", "log.txt"), Path.Combine("images", "a.png"), Path.Combine("images", "thumbs", "b.png") };
            foreach (var file in files)
                File.WriteAllText(Path.Combine(root, file), "x");

            AppFilesManager.DeleteAllFilesFromFolder(root);

            Assert.True(File.Exists(Path.Combine(root, files[0])));
            Assert.True(File.Exists(Path.Combine(root, files[1])));
            Assert.False(File.Exists(Path.Combine(root, files[2])));
        }

        [Theory]
        [InlineData(RuntimePlatform.WindowsEditor, "file:///{0}/Bundles/Content/Android/Bundles/")]
        [InlineData(RuntimePlatform.Android, "jar:file://{0}!/assets/Bundles")]
        [InlineData(RuntimePlatform.IPhonePlayer, null)]
        public void PathHelpersAnswerUnderTheApplicationFolders(RuntimePlatform platform, string bundles)
        {
            Application.dataPath = "/game/Assets";
            Application.platform = platform;
            var root = Application.persistentDataPath;

            Assert.Equal(root, AppFilesManager.RootPath());
            Assert.Equal(root + "/network", AppFilesManager.DataPath());
            Assert.Equal(root + "/network/save.txt", AppFilesManager.DataPathForFile("save.txt"));
            Assert.Equal(root + "/network/levels/1.json", AppFilesManager.GetPathForExternalFile("levels/1.json"));
            Assert.Equal(root + "/images", AppFilesManager.ImagesDataPath());
            Assert.Equal("/game/Assets", AppFilesManager.AssetsPath());
            // ProjectPath is dataPath without its last folder: "/game/Assets" gives "/game/", with
            // the trailing slash kept.
            Assert.Equal("/game/", AppFilesManager.ProjectPath());
            Assert.Equal(bundles == null ? null : string.Format(bundles, "/game/Assets"), AppFilesManager.StreamingBundleDataPath());
        }
    }
}
