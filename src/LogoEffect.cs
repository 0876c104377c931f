/*
 * Plays a splash screen. It hides and locks the cursor and shows the mesh after 0.4 s. While the
 * mesh is shown, its texture scrolls sideways, and once the scroll ends OnGUI draws a text label.
 * At 2 s it starts loading the main scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

class LogoEffect: MonoBehaviour
{
    MeshRenderer renderer;
    Material material;
    const float OffsetFrom = 0;
    const float OffsetTo = 2.25f;
    const float Speed = 1.5f;
    public Font Font;

    GUIStyle logoStyle = null;

    float time = 0;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        renderer = GetComponent<MeshRenderer>();
        // The renderer's material is its own instance, so offset changes touch only this mesh.
        material = renderer.material;
        renderer.enabled = false;
        Invoke("EnableRenderer", 0.4f);
        Invoke("LoadGame", 2f);
    }

    void EnableRenderer()
    {
        renderer.enabled = true;
    }

    void LoadGame()
    {
        SceneManager.LoadSceneAsync(LevelManagementService.SceneName);
    }

    void Update()
    {
        if (time <= 1 && renderer.enabled)
        {
            // time goes from 0 to 1 at 1.5 per second, so the scroll takes about 0.67 s. For
            // example, time 0.5 gives an X offset of 1.125.
            material.mainTextureOffset = new Vector2(Mathf.Lerp(OffsetFrom, OffsetTo, time), material.mainTextureOffset.y);
            time += Time.deltaTime * Speed;
        }
    }

    public void OnGUI()
    {
        if (time >= 1 && renderer.enabled)
        {
            if (logoStyle == null)
            {
                // Built on the first draw and reused after that.
                logoStyle = MenuHelper.MakeLogoStyle(Font);
            }
            var rect = GuiCoords.ToScreen(new Rect(0, 0, 600, 200));
            // Centres the area horizontally, with its middle one sixth of the screen height above
            // the bottom.
            rect.x = Screen.width / 2 - rect.width / 2;
            rect.y = Screen.height - Screen.height / 6 - rect.height / 2;

            GUILayout.BeginArea(rect);
            GUILayout.BeginVertical();
            GUILayout.Label("Fenlario  Games", logoStyle);
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
