/*
 * Keeps one persistent loading spinner, a camera-space canvas with a child image loaded from
 * Resources and pinned to the bottom-right corner. Instance finds an existing component or creates
 * a GameObject for one; Awake then builds the canvas and image and keeps them across scene loads.
 * Update spins the image and reattaches the main camera whenever the canvas has none, while
 * OnLoadingImage and OffLoadingImage only toggle the child image.
 */
using UnityEngine;

public class LoadingImage: MonoBehaviour
{
    static LoadingImage _instance;
    Canvas canvas;
    UnityEngine.UI.Image image;
    Sprite sprite;
    GameObject gameObjectImage;
    RectTransform rectTransform;

    public static LoadingImage Instance 
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LoadingImage>();
                if (!_instance)
                {
                    // AddComponent runs Awake right away, so the instance returned here is already
                    // built.
                    _instance = new GameObject().AddComponent<LoadingImage>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        gameObject.name = "Loading";
        canvas = gameObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.pixelPerfect = true;
        canvas.sortingOrder = 20;

        gameObjectImage = new GameObject();
        gameObjectImage.name = "LoadingImage";
        gameObjectImage.transform.parent = gameObject.transform;
        image = gameObjectImage.AddComponent<UnityEngine.UI.Image>();
        Texture2D spriteSheet = Resources.Load("LoadingImage") as Texture2D;
        Rect rect = new Rect(0, 0, spriteSheet.width, spriteSheet.height);
        image.sprite = Sprite.Create(spriteSheet, rect, new Vector2(0.5f, 0.5f));

        rectTransform = gameObjectImage.GetComponent<RectTransform>(); 
        rectTransform.anchorMin = new Vector2(1f, 0f);
        rectTransform.anchorMax = new Vector2(1f, 0f);


        RectTransform recttTranformTemp = gameObject.GetComponent<RectTransform>();

        float height = 150; // 화면 가로 세로 너비, 높이
        float width = 150;
        rectTransform.sizeDelta = new Vector2(width, height);

        
        float magine = 20f;
        // With a 150 by 150 image and a margin of 20 this gives (-95, 95), so each image edge sits
        // 20 units from the corner.
        rectTransform.anchoredPosition = new Vector2(-(width/2) - magine, height/2 + magine);
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Turns 5 degrees clockwise about z each frame, so the spin speed follows the frame rate.
        rectTransform.Rotate(0, 0, -5);

        if (canvas.worldCamera == null)
        {
            canvas.worldCamera = Camera.main;
        }
    }

    public void OnLoadingImage()
    {
        gameObjectImage.SetActive(true);
    }

    public void OffLoadingImage()
    {
        gameObjectImage.SetActive(false);
    }
}
