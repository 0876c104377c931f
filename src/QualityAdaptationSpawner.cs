/*
 * Stores an auto-quality preference in PlayerPrefs and, when it is on, instantiates the quality
 * adaptation prefab at Start; the static lookup finds that instance by tag.
 */
using UnityEngine;

class QualityAdaptationSpawner : MonoBehaviour
{
    const string AutoQualityKey = "AutoQuality";    
    
    public GameObject QualityAdaptationPrefab;
    
    public static QualityAdaptation TryGetQualityAdaptation() {
        var gameObject = GameObject.FindGameObjectWithTag("QualityAdaptation");

        if (gameObject == null)
            return null;

        return gameObject.GetComponent<QualityAdaptation>();
    }

    public static void SetAutoQuality(bool value)
    {
        PlayerPrefs.SetInt(AutoQualityKey, value ? 1 : 0);
    }
    
    public static bool GetAutoQuality()
    {
        // The default of 1 means auto quality counts as on until SetAutoQuality(false) stores 0.
        return PlayerPrefs.GetInt(AutoQualityKey, 1) == 1;
    }

    public void Start()
    {
        if (!GetAutoQuality())
            return;

        Instantiate(QualityAdaptationPrefab);
    }
}
