/*
 * Wires the game at scene start: Zenject injects the shared controllers, and Initialize covers the
 * screen, registers every service with the ServiceLocator, hands configs to the player and camera
 * parts, then initializes them; OnDisable clears the locator and releases the input, player and
 * camera controllers.
 */
using UnityEngine;
using Zenject;

public class Bootstraper : MonoBehaviour
{
    [SerializeField]
    private Player playerData;
    [SerializeField]
    private LocationLoader locationLoader;
    [SerializeField]
    private PlayerConfig playerConfig;
    [SerializeField]
    private CamConfig camConfig;
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private CamRotater camRotater;
    [SerializeField]
    private Character player;
    [SerializeField]
    private AudioSource battleMusic;

    private CamController _camController;
    private InputController _inputController;
    private GameManager _gameManager;
    private UpgradeRepository _upgradeRepository;

    /// <summary>
    /// Zenject calls this method injection once dependencies exist, so Initialize runs only after
    /// all four fields are set.
    /// </summary>
    [Inject]
    private void Construct(InputController ic, CamController camController, GameManager gameManager, UpgradeRepository repository)
    {
        _inputController = ic;
        _camController = camController;
        _gameManager = gameManager;
        _upgradeRepository = repository;
        Initialize();
    }

    public void Initialize()
    {
        // Starts fully covered, so the scene stays hidden until a fade out uncovers it.
        Fader.Instance.SetFaded(true);

        ServiceLocator.Instance.LoadService(player);
        ServiceLocator.Instance.LoadService(_inputController);
        ServiceLocator.Instance.LoadService(_gameManager);
        ServiceLocator.Instance.LoadService(locationLoader);
        ServiceLocator.Instance.LoadService(_camController);
        ServiceLocator.Instance.LoadService(playerData);
        ServiceLocator.Instance.LoadService(_upgradeRepository);
        // The battle music is registered under the AudioSource type, which is how the location
        // bootstrapers fetch it to play or stop it.
        ServiceLocator.Instance.LoadService<AudioSource>(battleMusic);

        // Data is loaded into each part before any of the Initialize calls below.
        playerData.LoadData(playerController, player);
        playerController.LoadData(playerConfig);
        camRotater.LoadData(camConfig, playerController);
        _camController.LoadData(camConfig);

        locationLoader.Initialize();
        _gameManager.Initialize();
        _inputController.Initialize();
        playerController.Initialize();
        _camController.Initialize();
    }

    public void OnDisable()
    {
        ServiceLocator.Instance.ClearServices();
        _inputController.StopGameControl();
        _inputController.StopUpgradeSystemControl();
        _inputController.Dispose();
        playerController.Dispose();
        _camController.Dispose();
    }
}
