/*
 * Creates the field components from prefabs and wires them together for each level. Init
 * instantiates and configures them once. CreateLevel then initializes them in dependency order and
 * connects point changes to triangulation. Only after that does it create the points and enemies,
 * so the first outline reaches the mesh. Destroy removes the field, edge collider, points, enemies
 * and border line objects.
 */
using System;
using UnityEngine;
using Zenject;

public class GameFieldController : MonoBehaviour
{
	/// <summary>
	/// Groups each component's settings so Init can hand each component its own part.
	/// </summary>
	[Serializable]
	public class Settings
	{
		[SerializeField] 
		private GameField.Settings gameFieldSettings;
		[SerializeField]
		private FieldPointsController.Settings fieldPointsControllerSettings;
		[SerializeField]
		private GameFieldBackground.Settings gameFieldBackgroundSettings;
		[SerializeField]
		private GameFieldBorderLine.Settings gameFieldBorderLineSettings;

		public GameField.Settings GameFieldSettings => gameFieldSettings;
		public FieldPointsController.Settings FieldPointsControllerSettings => fieldPointsControllerSettings;
		public GameFieldBackground.Settings GameFieldBackgroundSettings => gameFieldBackgroundSettings;
		public GameFieldBorderLine.Settings GameFieldBorderLineSettings => gameFieldBorderLineSettings;
	}
	
	[SerializeField] 
	private GameField gameFieldPrefab;
	[SerializeField] 
	private GameFieldEdgeCollider gameFieldEdgeColliderPrefab;
	[SerializeField] 
	private FieldPointsController fieldPointsControllerPrefab;
	[SerializeField] 
	private EnemiesController enemiesControllerPrefab;
	[SerializeField] 
	private GameFieldBackground gameFieldBackgroundPrefab;
	[SerializeField] 
	private GameFieldBorderLine gameFieldBorderLinePrefab;
	/// <summary>
	/// Filled by Zenject injection, not by Init.
	/// </summary>
	[Inject] 
	private LevelSwitcher levelSwitcher;

	private GameField gameField;
	private FieldPointsController fieldPointsController;
	private GameFieldEdgeCollider gameFieldEdgeCollider;
	private EnemiesController enemiesController;
	private GameFieldBackground gameFieldBackground;
	private GameFieldBorderLine gameFieldBorderLine;

	public void Init(Settings settings)
	{
		// Every component is parented under this object.
		gameField = Instantiate(gameFieldPrefab, transform);
		gameField.Constructor(settings.GameFieldSettings);
		
		gameFieldEdgeCollider = Instantiate(gameFieldEdgeColliderPrefab, transform);
		
		fieldPointsController = Instantiate(fieldPointsControllerPrefab, transform);
		fieldPointsController.Constructor(settings.FieldPointsControllerSettings);
		
		enemiesController = Instantiate(enemiesControllerPrefab, transform);

		gameFieldBackground = Instantiate(gameFieldBackgroundPrefab, transform);
		gameFieldBackground.Constructor(settings.GameFieldBackgroundSettings);
		
		gameFieldBorderLine = Instantiate(gameFieldBorderLinePrefab, transform);
		gameFieldBorderLine.Constructor(settings.GameFieldBorderLineSettings);
	}
	
	/// <summary>
	/// gameField.Init has to come first, because FieldPointsController.Init reads the field
	/// measures to compute its grid step.
	/// </summary>
	public void CreateLevel(Level level)
	{
		// Инициируем игровое поле
		gameField.Init();
		// Инициируем коллайдер игрового поля
		gameFieldEdgeCollider.Init(gameField);
		// Инициируем контроллер точек поля
		fieldPointsController.Init(gameField, enemiesController);
		// Инициируем контроллер врагов
		enemiesController.Init(level.EnemiesControllerLevelParameters, gameField.GameFieldMeasures);
		// Инициируем контроллер изменения уровней
		levelSwitcher.Init(fieldPointsController);

		gameFieldBackground.Init(gameField);
		
		gameFieldBorderLine.Init(fieldPointsController, gameField, transform.localPosition.y);
	
		// При обновлении позиции точки обновляем поле
		fieldPointsController.OnPointPositionChanged -= gameField.Triangulate;
		// Removing before adding keeps a single Triangulate subscription when CreateLevel runs
		// again for a later level.
		fieldPointsController.OnPointPositionChanged += gameField.Triangulate;
		// Создаем точки 
		fieldPointsController.CreateField(level.FieldPointsControllerLevelParameters);
		// Создаем врагов
		enemiesController.CreateEnemies();
	}
	
	/// <summary>
	/// Unity destroys these objects at the end of the frame, not at once.
	/// </summary>
	public void Destroy()
	{
		Destroy(gameField.gameObject);
		Destroy(gameFieldEdgeCollider.gameObject);
		Destroy(fieldPointsController.gameObject);
		Destroy(enemiesController.gameObject);
		Destroy(gameFieldBorderLine.gameObject);
	}
}
