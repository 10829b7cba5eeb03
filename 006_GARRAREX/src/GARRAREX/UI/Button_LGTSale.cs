/*
 * Shows one flash-sale entry with its sale price, savings text, item name, cost-type icon, gender
 * icon and image, then slides and fades it in after a delay set by its index. The button stays
 * non-interactable until that entrance sequence finishes. A press hands the whole component back
 * through the callback given to Initialise, so the receiver can read SaleData. OnDestroy disposes
 * the two icon images and kills the running tweens.
 */
using System;
using System.Collections;
using DG.Tweening;
using Inventory.Interfaces;
using Brivator;
using GARRAREX.Sales;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI;

public class Button_LGTSale : MonoBehaviour
{
	[SerializeField]
	private Components.GARRAREXImage m_Image;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtItemName;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtItemSale;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtItemCost;

	[SerializeField]
	private Components.GARRAREXImage m_ImgCostType;

	[SerializeField]
	private Components.GARRAREXImage m_ImgGender;

	[SerializeField]
	private RectTransform m_RectTransform;

	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	[SerializeField]
	private Components.GARRAREXButton m_Button;

	private Action<Button_LGTSale> m_OnActionPressed;

	private Sequence m_Sequence;

	public FlashSaleItem SaleData { get; private set; }

	private int Index { get; set; }

	/// <summary>
	/// Killing the sequence and the canvas-group tweens keeps the completion callback from touching
	/// the button after destruction.
	/// </summary>
	private void OnDestroy()
	{
		m_ImgCostType.Dispose();
		m_ImgGender.Dispose();
		DOTween.Kill(m_Sequence);
		DOTween.Kill(m_CanvasGroup);
	}

	/// <summary>
	/// With null data this only logs an error, leaving the object's active state and its old
	/// content as they were.
	/// </summary>
	public void Initialise(int index, FlashSaleItem data, Action<Button_LGTSale> onAction)
	{
		Index = index;
		SaleData = data;
		m_OnActionPressed = onAction;
		if (SaleData != null)
		{
			base.gameObject.SetActive(true);
			m_TxtItemSale.text = Localisation.ConvertNumber(SaleData.SalePrice);
			// Savings are cost minus sale price: a cost of 100 and a sale price of 70 put 30 in
			// place of <AMOUNT>.
			m_TxtItemCost.text = LocalisationKeys.FlashSaleSave.LocaliseWithReplacement("<AMOUNT>", Localisation.ConvertNumber(SaleData.ShopItem.Cost - SaleData.SalePrice));
			m_TxtItemName.text = SaleData.ShopItem.Name;
			SetCost();
			SetGenderIcon();
			if (!string.IsNullOrEmpty(SaleData.ImageOverride))
			{
				m_Image.LoadImage(SaleData.ImageOverride);
			}
			else
			{
				m_Image.LoadImage(data.ShopItem, null, new Components.GARRAREXImage.ImageSettings(ShopItem.ThumbnailSize.LARGE));
			}
			// The button stays locked until the entrance sequence completes; passing index + 1
			// means even the first entry waits 0.2 s.
			m_Button.interactable = false;
			StartCoroutine(ActivateUICoroutine(index + 1));
		}
		else
		{
			LogService.LogError("Error : Button_LGTSale is missing sale data", null, "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\UI\\Overhaul\\Panel\\Shop\\Components\\Button_LGTSale.cs");
		}
	}

	/// <summary>
	/// Waits index × 0.2 s (passed 3, it waits 0.6 s), then fades alpha from 0 to 1 while sliding
	/// in from one width to the right back to x 0; both run over 0.3 s because the slide is
	/// inserted at time 0.
	/// </summary>
	private IEnumerator ActivateUICoroutine(int index)
	{
		m_CanvasGroup.alpha = 0f;
		m_RectTransform.anchoredPosition = new Vector2(m_RectTransform.rect.width, 0f);
		yield return new WaitForSeconds(index * 0.2f);
		m_Sequence = DOTween.Sequence();
		m_Sequence.Append(m_CanvasGroup.DOFade(1f, 0.3f));
		m_Sequence.Insert(0f, m_RectTransform.DOAnchorPosX(0f, 0.3f).SetEase(Ease.OutBack));
		m_Sequence.onComplete = delegate
		{
			m_Button.interactable = true;
		};
	}

	private void SetCost()
	{
		// Free items hide the cost icon and both price texts, including the savings line set in
		// Initialise.
		if (SaleData.ShopItem.IsFree)
		{
			m_ImgCostType.gameObject.SetActive(false);
			m_TxtItemSale.gameObject.SetActive(false);
			m_TxtItemCost.gameObject.SetActive(false);
			return;
		}
		string iconURL = GARRAREXCost.CostIconURL(SaleData.ShopItem);
		m_ImgCostType.LoadImage(iconURL);
	}

	/// <summary>
	/// Female and male items load a local symbol; any other gender hides the icon.
	/// </summary>
	private void SetGenderIcon()
	{
		switch (SaleData.ShopItem.Gender)
		{
		case ShopItem.eGender.FEMALE:
			m_ImgGender.gameObject.SetActive(true);
			m_ImgGender.LoadImage("Local://Common/FemaleSymbol");
			break;
		case ShopItem.eGender.MALE:
			m_ImgGender.gameObject.SetActive(true);
			m_ImgGender.LoadImage("Local://Common/MaleSymbol");
			break;
		default:
			m_ImgGender.gameObject.SetActive(false);
			break;
		}
	}

	public void OnButtonPressed()
	{
		m_OnActionPressed.AttemptInvoke(this);
	}
}
