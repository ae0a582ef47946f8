/*
 * Captures screenshots as PNG files in persistent storage and keeps the newest file's path in
 * PlayerPrefs, deleting the previous file before each new capture. One path crops a centred square
 * from the finished screen frame. Another renders a dedicated camera into a square render texture.
 * A third renders that camera into a held render texture, which can be previewed as a sprite and
 * later composited with a message by a prefab camera. The held texture is discarded when the game
 * re-enters GameMode or once it has been composited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TakePicturesManager : MonoBehaviour
{
    public Camera camProMarblePicture;
    public GameObject proMarbleTitle_prefab;
    public GamePictureCompositing pictureCompositing_prefab;

    /// <summary>
    /// Game picture held between TakeGamePicture and either SaveGamePictureWithFrame or a return to
    /// GameMode; null means none is held, which is what PictureGamePresent reports.
    /// </summary>
    private RenderTexture screenPicture;
    /// <summary>
    /// Width for game pictures: 70% of the screen height rounded down, e.g. 1344 on a
    /// 1920-pixel-high screen; the height paired with it is always Screen.height.
    /// </summary>
    int customWidth;

    public delegate void Delegate_GetPath(string picturePath);

    private void Awake()
    {
        customWidth = Mathf.FloorToInt(Screen.height * 0.7f);
    }

    private void Start()
    {
        // Subscribing in Start relies on GameController.Instance already being assigned by then.
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    void OnGameStateUpdated(GameController.GameStates gameState)
    {
        switch (gameState)
        {
            case GameController.GameStates.GameMode:
                // Entering GameMode drops any held game picture, so PictureGamePresent turns
                // false.
                Destroy(screenPicture);
                screenPicture = null;
                break;
        }
    }

    string GetUniquePath()
    {
        // Names are stamped to the second, so two captures within the same second get the same
        // path.
        return Application.persistentDataPath + "/MarbleCollection_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
    }

    void DeletePreviousPicture()
    {
        try
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.LastPicturePath)))
            {
                if (System.IO.File.Exists(PlayerPrefs.GetString(PlayerPrefsKeys.LastPicturePath)))
                {
                    System.IO.File.Delete(PlayerPrefs.GetString(PlayerPrefsKeys.LastPicturePath));
                }
            }
        }
        catch
        {
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.LastPicturePath);
            Debug.LogError("Picture file missing.");
        }
    }

    public string TakePictureCollection()
    {
        // The path is returned at once, but the coroutine writes the file only after the current
        // frame ends, so it may not exist yet when the caller receives it.
        DeletePreviousPicture();
        var picturePath = GetUniquePath();
        StartCoroutine(TakePictureCollection_CR(picturePath));
        return picturePath;
    }

    IEnumerator TakePictureCollection_CR(string picturePath)
    {
        // ReadPixels here reads the screen, which holds the finished frame only at end of frame.
        yield return new WaitForEndOfFrame();
        Rect pictureRect = new Rect();
        float screenAspect = (Screen.width * 1f) / Screen.height;
        float widthRatio, size;
        // Example: 1200x1600 gives aspect 0.75 and widthRatio 0.825, a 990-pixel square at x 105,
        // y 305; 1080x1920 takes the else branch, a 1080 square at x 0, y 420.
        if (screenAspect > 0.625f)    //5:8
        {
            widthRatio = .95f - (screenAspect - .625f);
            size = Screen.width * widthRatio;
            pictureRect.width = size;
            pictureRect.height = size;
            pictureRect.x = Mathf.FloorToInt((Screen.width - pictureRect.width) * .5f);
            pictureRect.y = Mathf.FloorToInt((Screen.height - pictureRect.height) * .5f);
        }
        else
        {
            size = (Screen.width);
            pictureRect.width = size;
            pictureRect.height = size;
            pictureRect.x = 0;
            pictureRect.y = Mathf.FloorToInt((Screen.height - Screen.width) * .5f);
        }

        var collectionPicture = new Texture2D(Mathf.FloorToInt(pictureRect.width), Mathf.FloorToInt(pictureRect.height), TextureFormat.RGB24, false);
        collectionPicture.ReadPixels(pictureRect, 0, 0);

        byte[] bytes = collectionPicture.EncodeToPNG();
        System.IO.File.WriteAllBytes(picturePath, bytes);
        Destroy(collectionPicture);

        // The path is stored only after the write, so the next capture's DeletePreviousPicture
        // removes this file.
        PlayerPrefs.SetString(PlayerPrefsKeys.LastPicturePath, picturePath);
        PlayerPrefs.Save();
    }

    public string TakePictureProMarble()
    {
        DeletePreviousPicture();

        // The title object exists while the camera renders and is destroyed after the file is
        // written.
        var proMarbleTitle = GameObject.Instantiate(proMarbleTitle_prefab, null);
        int width = 800;
        int height = 800;

        // The camera renders a 1440-square texture and an 800-square region from (320, 380) is
        // read, which stays inside it; ReadPixels reads from RenderTexture.active, so that is set
        // first and reset afterwards.
        RenderTexture screenShotRenderTexture = new RenderTexture(1440, 1440, 24);
        camProMarblePicture.targetTexture = screenShotRenderTexture;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

        camProMarblePicture.Render();
        RenderTexture.active = screenShotRenderTexture;
        screenShot.ReadPixels(new Rect(320, 380, width, height), 0, 0);
        camProMarblePicture.targetTexture = null;
        RenderTexture.active = null;

        Destroy(screenShotRenderTexture);

        var bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        var filename = GetUniquePath();
        System.IO.File.WriteAllBytes(filename, bytes);

        Destroy(proMarbleTitle);
        PlayerPrefs.SetString(PlayerPrefsKeys.LastPicturePath, filename);
        PlayerPrefs.Save();
        return filename;
    }

    public void TakeGamePicture()
    {
        // The camera sits at its local origin only for this render and is then put back; the
        // result stays in screenPicture and is not read to the CPU here.
        var position = camProMarblePicture.transform.localPosition;
        camProMarblePicture.transform.localPosition = Vector3.zero;
        Destroy(screenPicture);
        screenPicture = new RenderTexture(customWidth, Screen.height, 24);
        camProMarblePicture.targetTexture = screenPicture;
        camProMarblePicture.Render();
        camProMarblePicture.targetTexture = null;
        camProMarblePicture.transform.localPosition = position;
    }

    public bool PictureGamePresent
    {
        get
        {
            return screenPicture != null;
        }
    }

    public Sprite GetPreviewGamePicture()
    {
        // Requires a held game picture (see PictureGamePresent). Each call makes a new texture and
        // sprite; Apply uploads the read pixels so the sprite can show them, with a centred pivot.
        RenderTexture.active = screenPicture;
        var screenShot = new Texture2D(customWidth, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, customWidth, Screen.height), 0, 0);
        screenShot.Apply();
        RenderTexture.active = null;
        return Sprite.Create(screenShot, new Rect(0, 0, customWidth, Screen.height), Vector2.one * .5f);
    }

    public void SaveGamePictureWithFrame(Sprite shotImage, int bestScores, Delegate_GetPath callback)
    {
        if (screenPicture != null)
        {
            StartCoroutine(SaveGamePictureWithFrame_CR(shotImage, bestScores, callback));
        }
        else
        {
            // Without a held game picture nothing is captured, and the callback gets the last
            // saved path straight away, which is an empty string if none was stored.
            callback(PlayerPrefs.GetString(PlayerPrefsKeys.LastPicturePath));
        }
    }

    IEnumerator SaveGamePictureWithFrame_CR(Sprite shotImage, int bestScores, Delegate_GetPath callback)
    {
        // Frame yields and 0.1-second waits spread the work out: the prefab gets time after
        // instantiation before its sprite and text are set, and again before its camera renders.
        yield return null;

        DeletePreviousPicture();

        yield return null;

        var picturePath = GetUniquePath();

        var pictureCompositing = Instantiate(pictureCompositing_prefab);
        yield return new WaitForSeconds(0.1f);
        pictureCompositing.screenshot.sprite = shotImage;
        // More than one marble adds the ownership line; one or none shows only the best score.
        if (MarblesManager.Instance.NumMarblesAvailable > 1)
        {
            pictureCompositing.message.text = "I own " + MarblesManager.Instance.NumMarblesAvailable + " Marbles!\nMy best score is " + bestScores;
        }
        else
        {
            pictureCompositing.message.text = "My best score is " + bestScores;
        }
        yield return new WaitForSeconds(0.1f);

        var rt = new RenderTexture(customWidth, Screen.height, 24);
        pictureCompositing.cameraCompositing.targetTexture = rt;
        var compositingPicture = new Texture2D(customWidth, Screen.height, TextureFormat.RGB24, false);

        pictureCompositing.cameraCompositing.Render();
        RenderTexture.active = rt;
        compositingPicture.ReadPixels(new Rect(0, 0, customWidth, Screen.height), 0, 0);

        pictureCompositing.cameraCompositing.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        yield return null;
        Destroy(pictureCompositing.gameObject);
        yield return null;
        // Releasing screenPicture makes PictureGamePresent false, so a repeated save call falls
        // back to the last saved path.
        Destroy(screenPicture);
        screenPicture = null;
        System.IO.File.WriteAllBytes(picturePath, compositingPicture.EncodeToPNG());
        Destroy(compositingPicture);

        PlayerPrefs.SetString(PlayerPrefsKeys.LastPicturePath, picturePath);
        PlayerPrefs.Save();
        yield return null;
        // The callback runs only after the path is saved and one more frame has passed.
        callback(picturePath);
    }
}
