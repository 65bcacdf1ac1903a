/*
 * Drives a full-screen sprite cover that fades between transparent and opaque. Awake builds it and
 * places it at the main camera. StartFadeIn or StartFadeOut resets the timer and sets the
 * direction, and Update then moves alpha linearly over fadeSpeed seconds until EndFadeIn leaves
 * the cover showing or EndFadeOut hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnFadeOut : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private float timer;
    public float fadeSpeed;
    private bool isOnPlay;
    private bool isFadeIn;

    void Awake()
    {
        spriteRenderer = this.gameObject.AddComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = 10;

        this.gameObject.transform.position = Camera.main.transform.position;
        // The object ends up one unit further along z than the camera position.
        this.gameObject.transform.localPosition = this.gameObject.transform.localPosition + new Vector3(0, 0, 1);
        this.gameObject.transform.localScale = new Vector3(2400, 1600, 0);

        Sprite sprite = Resources.Load<Sprite>("fadeinout_bg");
        spriteRenderer.sprite = sprite;
        spriteRenderer.color = new Color(255, 255, 255, 0);
        spriteRenderer.sortingOrder = 10;

        DontDestroyOnLoad(spriteRenderer);

        // fadeSpeed is a duration in seconds, not a rate, and this line replaces any value set in
        // the Inspector.
        fadeSpeed = 0.6f;
        isOnPlay = false;
    }

    public void StartFadeIn()
    {
        spriteRenderer.color = new Color(255, 255, 255, 0);
        this.gameObject.SetActive(true);
        timer = 0;
        isFadeIn = true;
        isOnPlay = true;
    }

    public void StartFadeOut()
    {
        spriteRenderer.color = new Color(255, 255, 255, 1);
        this.gameObject.SetActive(true);
        timer = 0;
        isFadeIn = false;
        isOnPlay = true;
    }

    void Update()
    {
        if (isOnPlay == true)
        {
            if (isFadeIn == true)
            {
                timer += Time.deltaTime;
                // Alpha is timer / fadeSpeed capped at 1, so 0.3 s into a 0.6 s fade gives 0.5,
                // and the cap lets the check below reach exactly 1.
                spriteRenderer.color = new Color(1f, 1f, 1f, Mathf.Min(1.0f, timer / fadeSpeed));

                if (spriteRenderer.color.a >= 1.0f)
                {
                    EndFadeIn();
                }
            }
            else
            {
                timer += Time.deltaTime;
                // Mirrors the fade-in: alpha falls from 1 and is floored at 0, so after 0.45 s of
                // 0.6 it is 0.25.
                spriteRenderer.color = new Color(1, 1, 1, Mathf.Max(0f, 1 - (timer / fadeSpeed)));

                if (spriteRenderer.color.a <= 0.0f)
                {
                    EndFadeOut();
                }
            }
        }
    }

    public void EndFadeIn()
    {
        isOnPlay = false;
    }

    public void EndFadeOut()
    {
        isOnPlay = false;
        this.gameObject.SetActive(false);
    }
}
