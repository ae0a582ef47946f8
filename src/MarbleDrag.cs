/*
 * Pops a marble image into view at a random local position and shrinks it away when asked.
 * SetUpMarble sets the sprite and a target scale, then a coroutine overshoots to 1.2 times that
 * scale and settles back, each phase taking about a tenth of a second. HideMarble makes Update
 * shrink the scale by a frame-rate-based factor every frame until x drops below 1, and then
 * deactivates the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MarbleDrag : MonoBehaviour
{
    [SerializeField] private Image _image;

    private Vector2 screenProp = Vector2.zero;
    private Vector3 targetScale;

    private bool hideMarble;

    private Vector3 vOne = Vector3.one;

    private void Awake()
    {
        // Both ratios work out to 1920 divided by screen height: x is (1920·W/H)/W, so a 1080×1920
        // screen gives 1 for each.
        screenProp.y = 1920f / Screen.height;
        float screenReso = 1920f * (Screen.width / (Screen.height * 1f));
        screenProp.x = screenReso / Screen.width;
    }

    public void SetUpMarble(float sizeMarble, Sprite image)
    {
        _image.sprite = image;
        targetScale = vOne * 100f * sizeMarble;
        transform.localScale = vOne;
        transform.localPosition = new Vector3(Random.Range(-400f, 400f), Random.Range(-300f, 400f), 0);
        StartCoroutine(StartAnimation());
    }

    private IEnumerator StartAnimation()
    {
        transform.localScale = vOne;
        yield return null;
        float timer = 0f;
        while (timer < 1f)
        {
            // With deltaTime multiplied by 10, the timer reaches 1 after about 0.1 seconds,
            // whatever the frame rate.
            timer += Time.deltaTime * 10f;
            transform.localScale = Vector3.Lerp(vOne, (targetScale * 1.2f), timer);
            yield return null;
        }

        timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime * 10f;
            transform.localScale = Vector3.Lerp(targetScale * 1.2f, targetScale, timer);
            yield return null;
        }
    }

    public void HideMarble()
    {
        hideMarble = true;
    }

    private void Update()
    {
        if (hideMarble) {
            transform.localScale *= (1f - Time.deltaTime * 10f);
            if (transform.localScale.x < 1f)
                gameObject.SetActive(false);
        }
    }
}
