/*
 * Shows a name entry panel under the scene's UIRoot and returns the entered name through a
 * callback. Create loads the prefab once, keeps it in a static field, adds an instance, anchors it
 * to the root and calls SetData. The input stays hidden behind a wait container for ten seconds,
 * then it appears and takes focus. Confirming with a non-empty name calls the callback and
 * destroys the panel, and closing destroys it without calling back.
 */
using UnityEngine;
using System.Collections;

public class MiniGameEnterNameMenu : MonoBehaviour
{
    static GameObject staticPrefab;

    public static MiniGameEnterNameMenu Create(System.Action<string> closeCallback = null)
    {
        if (staticPrefab == null)
        {
            staticPrefab = Resources.Load("Prefabs/Panels/MiniGameEnterNameMenu") as GameObject;
        }

        UIRoot root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
        GameObject obj = NGUITools.AddChild(root.gameObject, staticPrefab);
        MiniGameEnterNameMenu component = obj.GetComponent<MiniGameEnterNameMenu>();
        UIWidget widget = obj.GetComponent<UIWidget>();

        // Zero offsets on all four sides stretch the panel to fill the root.
        widget.SetAnchor(root.gameObject, 0, 0, 0, 0);

        component.closeCallback = closeCallback;
        component.SetData();

        return component;
    }

    public UIInput inputName;
    public GameObject activeContainer;
    public GameObject waitContainer;

    System.Action<string> closeCallback;

    public void SetData()
    {
        activeContainer.SetActive(false);
        waitContainer.SetActive(true);

        StartCoroutine(InputReady());
    }

    public void OnBtnClickYes()
    {
        Debug.Log("OnBtnClickYes");

        // An empty or null name is ignored, so the panel stays open.
        if (string.IsNullOrEmpty(inputName.value))
        {
            return;
        }

        if (closeCallback != null)
        {
            closeCallback(inputName.value);
        }

        Close();
    }

    public void OnBtnClickClose()
    {
        Debug.Log("OnBtnClickClose");
        Close();
    }

    /// <summary>
    /// After ten seconds the wait view swaps for the input, which is focused so typing can start at
    /// once.
    /// </summary>
    IEnumerator InputReady()
    {
        yield return new WaitForSeconds(10f);

        activeContainer.SetActive(true);
        waitContainer.SetActive(false);

        inputName.isSelected = true;
    }

    void Close()
    {
        Destroy(this.gameObject);
    }
}
