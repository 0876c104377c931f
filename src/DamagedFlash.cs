using UnityEngine;

/// <summary>
/// Flashes the screen red when the player is hit and fades the flash out.
/// </summary>
class DamagedFlash : MonoBehaviour
{
    const float FadeTime = 0.5f;

    private Color flashColor = new Color(1.0f, 0.0f, 0.0f);
    private float flashStartAlpha = 0.6f;
    private Texture2D flashTexture;
    private float flashTime = FadeTime;

    /// <summary>
    /// Restarts the flash at full strength.
    /// </summary>
    public void TookDamage()
    {
        flashTime = 0;
    }

    public void OnGUI()
    {
        if (flashTime >= FadeTime)
            return;

        // A 1x1 texture stretched over the whole screen, fading from flashStartAlpha to clear.
        flashColor.a = Mathf.Lerp(flashStartAlpha, 0, flashTime / FadeTime);
        flashTexture.SetPixel(0, 0, flashColor);
        flashTexture.Apply();
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), flashTexture);
    }

    void Awake()
    {
        flashTexture = new Texture2D(1, 1);
    }

    void Update()
    {
        flashTime += Time.deltaTime;
    }
}
