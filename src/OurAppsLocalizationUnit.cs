/*
 * Per-language data for OurAppsLocalization: a key/value text file, four panel sprites and store
 * IDs for Android, iOS and Samsung.
 */
using UnityEngine;

public class OurAppsLocalizationUnit : MonoBehaviour {

    public TextAsset langText;

    public Sprite mainText;
    public Sprite labelFree;
    public Sprite btnInstallPressed;
    public Sprite btnInstallUnpressed;

    public string androidBundleId;
    public string iosBundleId;
    public string samsungBundleId;
}
