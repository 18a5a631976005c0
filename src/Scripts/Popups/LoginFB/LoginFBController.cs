/*
 * Handles the Facebook login button. It plays a click sound and starts a login, and the callback
 * reads its first argument as a success flag. On success it closes the popup; otherwise it opens a
 * localized error popup.
 */
using UnityExtensions;
public class LoginFBController : PopupController
{
    public void OnLoginFB()
        
    {
        Service.Get<SoundService>().Play(Sound.ClickButton, volume:0.7f);
        Service.Get<FacebookService>().Login(new MXAction(s =>
                                                              {
                                                                  bool success = (bool)s[0];

                                                                  if (success)
                                                                      Close();
                                                                  else
                                                                      Service.Get<PopupService>().ShowError().OpenWith(ErrorPopupType.One, ErrorIconType.General, "Err_Facebook_Error_01".Get().FixForArabic(), string.Empty, "CANCEL", "OK");
                                                              }));
    }
}
