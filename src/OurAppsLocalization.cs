/*
 * Applies one language's unit to the OurAppPlanet panel. It swaps four sprites, copies the bundle
 * IDs and parses the unit's key/value text into the alert and label strings. It then calls
 * OnLocalize so the panel rebuilds its link and labels. Clear resets only the sprites.
 */
using Assets.CommonB;
using UnityEngine;

public class OurAppsLocalization : LocalizationBase<OurAppsLocalizationUnit>
{
    public OurAppPlanet ourAppPlanet;

    public SpriteRenderer mainText;
    public SpriteRenderer labelFree;
    public SpriteRenderer btnInstallPress;
    public SpriteRenderer btnInstallUnpress;

    private void Awake()
    {
        // A panel is looked up only when none is assigned, and the renderers are then found by
        // fixed child paths. Renaming those children makes FindChild return null and the
        // GetComponent call fail.
        if (!ourAppPlanet)
        {
            this.FindAndSetInNotNull(ref ourAppPlanet);

            if (ourAppPlanet)
            {
                var t = ourAppPlanet.transform;
                mainText = t.FindChild("Content/Panel/Content/text").GetComponent<SpriteRenderer>();
                labelFree = t.FindChild("Content/Panel/Content/Label Free/btn_free").GetComponent<SpriteRenderer>();
                btnInstallPress = t.FindChild("Content/Panel/Content/Button Install/btn_install_pressed").GetComponent<SpriteRenderer>();
                btnInstallUnpress = t.FindChild("Content/Panel/Content/Button Install/btn_install").GetComponent<SpriteRenderer>();
            }
        }
    }

    public override void Execute(OurAppsLocalizationUnit unit)
    {
        mainText.sprite = unit.mainText;
        labelFree.sprite = unit.labelFree;
        btnInstallPress.sprite = unit.btnInstallPressed;
        btnInstallUnpress.sprite = unit.btnInstallUnpressed;

        // OnLocalize builds the panel's url again from these IDs.
        ourAppPlanet.androidBundleID = unit.androidBundleId;
        ourAppPlanet.iosBundleID = unit.iosBundleId;
        ourAppPlanet.samsungBundleID = unit.samsungBundleId;

        var keypair = new KeyValueReader();

        keypair.Parse(unit.langText.text);

        // The keys message, title, ok, cancel, to_parents and press_me are read from the language
        // file.
        ourAppPlanet.alertMessage = NL(keypair["message"]);
        ourAppPlanet.alertTitle = NL(keypair["title"]);
        ourAppPlanet.alertOk = NL(keypair["ok"]);
        ourAppPlanet.alertCancel = NL(keypair["cancel"]);
        ourAppPlanet.strToParents = NL(keypair["to_parents"]);
        ourAppPlanet.strPressMe = NL(keypair["press_me"]);

        ourAppPlanet.OnLocalize();
    }

    private string NL(string str)
    {
        return str.Replace("\\n", "\n");
    }

    public override void Clear()
    {
        mainText.sprite = null;
        labelFree.sprite = null;
        btnInstallPress.sprite = null;
        btnInstallUnpress.sprite = null;
    }
}
