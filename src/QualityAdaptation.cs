using UnityEngine;

/// <summary>
/// Keeps the frame rate playable: while it stays under MinimumFps, steps the quality level down
/// one at a time, and once quality is lowest, the screen resolution.
/// </summary>
class QualityAdaptation : MonoBehaviour
{
    const float MinimumFps = 30f;

    /// <summary>
    /// Frames are counted over this many seconds before each decision, so a single slow frame
    /// changes nothing.
    /// </summary>
    const float MeasuringTime = 2f;

    float measuredTime;
    int measuredFrames;

    /// <summary>
    /// The index in Screen.resolutions of the one with the same width and height, else -1.
    /// </summary>
    public static int GetResolutionIndex(Resolution resolution)
    {
        var resolutions = Screen.resolutions;
        for (var index = 0; index < resolutions.Length; index++)
        {
            if (resolutions[index].width == resolution.width && resolutions[index].height == resolution.height)
            {
                return index;
            }
        }
        return -1;
    }

    void Update()
    {
        // Unscaled time, so a paused game still measures its real frame rate.
        measuredTime += Time.unscaledDeltaTime;
        measuredFrames++;
        if (measuredTime < MeasuringTime)
            return;

        var fps = measuredFrames / measuredTime;
        measuredTime = 0;
        measuredFrames = 0;
        if (fps >= MinimumFps)
            return;

        var qualityLevel = QualitySettings.GetQualityLevel();
        if (qualityLevel > 0)
        {
            QualitySettings.SetQualityLevel(qualityLevel - 1);
            return;
        }

        var resolutionIndex = GetResolutionIndex(Screen.currentResolution);
        if (resolutionIndex > 0)
        {
            var resolution = Screen.resolutions[resolutionIndex - 1];
            // Full screen, as the options menu sets it.
            Screen.SetResolution(resolution.width, resolution.height, true);
        }
    }
}
