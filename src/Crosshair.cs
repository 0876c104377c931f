/*
 * Draws a centred crosshair texture in the GUI, and switches to a second texture while Usable is
 * set. Both draw rectangles are computed at start, then recomputed whenever a 0.3-second poll sees
 * that the screen size has changed.
 */
using System;
using UnityEngine;

class Crosshair : MonoBehaviour
{
	Vector2 lastScreenSize;
	Rect normalPositionRect;

	public Texture2D NormalTexture;
	public bool Usable { get; set; }
	public Texture2D UsableTexture;
	Rect usablePositionRect;

	void Start()
	{
		UpdatePositions();

		InvokeRepeating("CheckScreenSize", 0, 0.3f);
	}

	void CheckScreenSize()
	{
		if (lastScreenSize.x != Screen.width || lastScreenSize.y != Screen.height) {
			UpdatePositions();
		}
	}

	void UpdatePositions()
	{
		lastScreenSize = new Vector2(Screen.width, Screen.height);

		normalPositionRect = CalculateRect(NormalTexture);
		usablePositionRect = CalculateRect(UsableTexture);
	}

	Rect CalculateRect(Texture2D texture)
	{
		// Converts the texture size with GuiCoords.ToScreen, squares it on the larger side and
		// centres it on screen. For example, a 32x24 result on a 1920x1080 screen gives a 32x32
		// rect at (944, 524).
		Rect screenRect = GuiCoords.ToScreen(new Rect(0, 0, texture.width, texture.height));
		screenRect.width = Math.Max(screenRect.width, screenRect.height);
		screenRect.height = screenRect.width;
		return new Rect((lastScreenSize.x - screenRect.width) / 2,
			(lastScreenSize.y - screenRect.height) / 2,
			screenRect.width,
			screenRect.height);
	}

	void OnGUI ()
	{
		if (Usable) {
			GUI.DrawTexture(usablePositionRect, UsableTexture);
		} else {
			GUI.DrawTexture(normalPositionRect, NormalTexture);
		}
	}
}
