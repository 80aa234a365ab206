/*
 * The three public purchase handlers only write a log line. OnBtnClickContinue swaps the visible
 * panel by hiding the purchase and text widgets' GameObjects and showing the play-next widget's.
 */
using UnityEngine;

public class UIPurchaseMenu : MonoBehaviour 
{
	public UIWidget textWidget;
	public UIWidget purchaseWidget;
	public UIWidget playNextWidget;

	public void OnBtnClickPurchaseGumptionPack()
	{
		Debug.Log("Press OnBtnClickPurchaseGumptionPack!");
	}

	public void OnBtnClickPurchaseImaginationPack()
	{
		Debug.Log("Press OnBtnClickPurchaseImaginationPack!");
	}

	public void OnBtnClickPurchaseEducationalPack()
	{
		Debug.Log("Press OnBtnClickPurchaseEducationalPack!");
	}

	private void OnBtnClickContinue()
	{
		purchaseWidget.gameObject.SetActive(false);
		textWidget.gameObject.SetActive(false);

		playNextWidget.gameObject.SetActive(true);
	}
}
