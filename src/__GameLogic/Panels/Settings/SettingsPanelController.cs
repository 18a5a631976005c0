/*
 * Settings panel that opens on its first tab by starting a switch to index 0 in Awake.
 */
using UnityExtensions;

public class SettingsPanelController : TabPanelController
{

    private void Awake()
    {
        SetTabTo(0);
    }


    public void OpenTakePhotoPopup()
    {
    }
}
