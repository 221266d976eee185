/*
 * Applies one language's unit by setting the loading, downloading and cancel sprites and passing
 * the unit's language text asset to the scene loader's lang. Awake looks that loader up through
 * FindAndSetInNotNull.
 */
using Assets.CommonB;
using UnityEngine;

public class LocalizationSceneLoader : LocalizationBase<LocalizationSceneLoaderUnit>
{
    public SceneLoader sceneLoader;

    public SpriteRenderer srLoading;
    public SpriteRenderer srDownloading;
    public SpriteRenderer srCancel;

    void Awake()
    {
        this.FindAndSetInNotNull(ref sceneLoader);
    }

    public override void Execute(LocalizationSceneLoaderUnit unit)
    {
        srLoading.sprite = unit.spriteLoading;
        srDownloading.sprite = unit.spriteDownloading;
        srCancel.sprite = unit.spriteCancel;

        sceneLoader.lang.textAsset = unit.lang;
    }
}
