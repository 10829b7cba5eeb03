/*
 * Portrait photo-mode panel whose back and take-photo buttons forward to public actions.
 */
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;

public class Panel_PhotoMode_Portrait : Panel
{
    public Action OnBackPressed;
    public Action OnTakePhotoPressed;

    public void OnBtnBack()
    {
        OnBackPressed.AttemptInvoke();
    }

    public void OnBtnTakePhoto()
    {
        OnTakePhotoPressed.AttemptInvoke();
    }
}
