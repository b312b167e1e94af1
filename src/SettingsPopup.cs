/*
 * On start, sets up the settings popup. It chooses between the tutorial and regular button sets
 * from save flags, shows the Android buttons and hides the iOS ones, disables More Games when
 * nothing is cached, and writes the app version.
 */
using TMPro;
using UnityEngine;

public class SettingsPopup : MonoBehaviour
{
    public TextMeshProUGUI BgmText;
    public TextMeshProUGUI SfxText;
    public TextMeshProUGUI DoubleTapText;

    [SerializeField]
    private TextMeshProUGUI BuildVersion;

    [SerializeField]
    private GUILiteButton mMoreGamesButton;

    [SerializeField]
    private GameObject mTutorialButtons;
    [SerializeField]
    private GameObject mNonTutorialButtons;

    [SerializeField]
    private GameObject mAndroidButtons;
    [SerializeField]
    private GameObject mIosButtons;

    private void Start()
    {
        // The regular set shows once the tutorial is complete, completing, or stage one tutorial
        // is available; otherwise only the tutorial set shows.
        if (Singleton<SaveGameManager>.Instance.SaveGame.TutorialComplete || Singleton<SaveGameManager>.Instance.SaveGame.StageOneTutorialAvailable || Singleton<SaveGameManager>.Instance.SaveGame.TutorialCompleting)
        {
            mTutorialButtons.SetActive(false);
            mNonTutorialButtons.SetActive(true);
        }
        else
        {
            mTutorialButtons.SetActive(true);
            mNonTutorialButtons.SetActive(false);
        }

        mAndroidButtons.SetActive(true);
        mIosButtons.SetActive(false);

        if (!Singleton<APCPMgr>.Instance.IsMoreGamesCached)
        {
            mMoreGamesButton.Disable(true);
        }

        // Application.version is the version string from the Unity player settings.
        BuildVersion.text = "Build version: v" + Application.version;
    }
}
