using UnityEngine;

/// <summary>
/// Implementation of a progress bar.
/// </summary>
class ProgressBar : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Expected in the range 0 to 1; the filled width is BarSize.x times Value.
	/// </summary>
	public float Value; // Progress value.
	public Vector2 Position = new Vector2(20, 40);  // Bar's position.
	public Vector2 BarSize = new Vector2(60, 20); // Bar's actual size.
	public Texture2D EmptyTexture;
	public Texture2D FullTexture;

	// Icon properties.
	public Texture2D IconTexture;
	public Vector2 IconSize = new Vector2(30, 30);
	public float IconPadding = 10;

	private GUIStyle emptyStyle;
	private GUIStyle fullStyle;

	#endregion

	#region Methods

	/// <summary>
	/// Unity callback: Use this for initialization.
	/// </summary>
	public void Start()
	{
		// Initialize styles.
		emptyStyle = new GUIStyle();
		fullStyle = new GUIStyle();
	}

	/// <summary>
	/// Callback for GUI drawing.
	/// </summary>
	public void OnGUI()
	{
		// Horizontal position of the bar itself.
		var barX = Position.x;

		// Draw an icon.
		if (IconTexture != null)
		{
			GUI.DrawTexture(
				GuiCoords.ToScreenFlipped(
					new Rect(
						Position.x,
						Position.y - (IconSize.y - BarSize.y) / 2,
						IconSize.x,
						IconSize.y)),
				IconTexture,
				ScaleMode.ScaleToFit,
				true);

			// Shift horizontal bar position to account for icon and padding.
			barX += IconSize.x + IconPadding;
		}

		// Draw empty bar.
		GUI.DrawTexture(
			GuiCoords.ToScreenFlipped(
				new Rect(barX, Position.y, BarSize.x, BarSize.y)),
			EmptyTexture);

		// Draw value bar.
		GUI.DrawTexture(
			GuiCoords.ToScreenFlipped(
				new Rect(barX, Position.y, BarSize.x * Value, BarSize.y)),
			FullTexture);
	}

	#endregion
}
