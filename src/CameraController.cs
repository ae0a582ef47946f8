using UnityEngine;
using DG.Tweening;

/// <summary>
/// The game's camera. It follows the marble down to each gate's height and goes back to where it started when the
/// game returns Home.
/// </summary>
public class CameraController : MonoBehaviour
{
    [System.NonSerialized]
    public Transform cameraTrans;

    private static CameraController _instance;
    public static CameraController Instance
    {
        get { return _instance; }
    }

    private Vector3 startPosition;

    private void Awake()
    {
        _instance = this;
        cameraTrans = transform;
        startPosition = cameraTrans.position;
    }

    private void Start()
    {
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        if (gameState == GameController.GameStates.Home)
        {
            cameraTrans.DOKill();
            cameraTrans.position = startPosition;
        }
    }

    public void SetCameraPosition(float y)
    {
        cameraTrans.DOKill();
        cameraTrans.DOMove(new Vector3(cameraTrans.position.x, y, cameraTrans.position.z), 0.5f);
    }

    /// <summary>
    /// True on a screen taller than 16:9.
    /// </summary>
    public bool IsTallCamera
    {
        get { return Screen.height * 9 > Screen.width * 16; }
    }

    /// <summary>
    /// How much taller than 16:9 the screen is: 0 at 16:9, 0.39 at 19.5:9.
    /// </summary>
    public float ScreenProp
    {
        get { return Mathf.Max(0f, (Screen.height * 1f) / Screen.width - 16f / 9f); }
    }
}
