/*
 * Modal popup that disables the common_back_btn button while open; closing re-enables it and
 * destroys the popup, and buying calls PurchaseApp and then closes the same way.
 */
using UnityEngine;

public class UnlockFullPopup : MonoBehaviour
{
    public Button closeBtn;
    public Button buyBtn;

    void Start()
    {
        closeBtn.clicked += OnCloseBtnClicked;
        buyBtn.clicked += OnBuyBtnClicked;
        Button.Find("common_back_btn").disabled = true;
    }

    void OnCloseBtnClicked(string tag)
    {
        Button.Find("common_back_btn").disabled = false;
        Destroy(gameObject);
    }
    void OnBuyBtnClicked(string tag)
    {
        LicenseInformation.PurchaseApp();
        OnCloseBtnClicked(string.Empty);
    }
}
