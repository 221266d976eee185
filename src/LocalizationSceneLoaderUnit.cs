/*
 * Per-language data read by LocalizationSceneLoader.Execute: three sprites and a language text
 * asset.
 */
using UnityEngine;

public class LocalizationSceneLoaderUnit : MonoBehaviour
{
    public Sprite spriteLoading;
    public Sprite spriteDownloading;
    public Sprite spriteCancel;

    public TextAsset lang;
}
