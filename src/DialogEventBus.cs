/*
 * Opens and closes dialogs by GameObject name through static actions that any code can invoke.
 * Each enabled bus subscribes its handlers and searches its own Dialogs list, so every dialog with
 * a matching name is affected, and an unknown name does nothing. Showing and hiding go through an
 * OrientationSwapManager when the dialog has one. Otherwise the object is activated directly, and
 * closing is left to the object's Dialog.Cancel.
 */
using OrientationSwapDialogs;
using System;
using System.Collections.Generic;
using UnityEngine;
using EldaTra;

public class DialogEventBus : MonoBehaviour
{
    /// <summary>
    /// Public properties
    /// </summary>
    public static Action<string> OpenDialog;
    public static Action<string> CloseDialog;
    public static Action CloseAllDialogs;

    /// <summary>
    /// Private properties
    /// </summary>
    [SerializeField]
    private List<GameObject> Dialogs;

    /// <summary>
    /// populate the list of dialogs based on children found under the GameObject this script is under
    /// </summary>
    private void Reset()
    {
        // Reset runs when the component is added or reset in the editor, so it fills the list with
        // the direct children present at that moment. Children added later must be added by hand.
        Dialogs = new List<GameObject>();

        foreach (Transform child in transform)
        {
            Dialogs.Add(child.gameObject);
        }
    }

    /// <summary>
    /// Handlers are attached only while enabled, so a disabled bus ignores open and close calls.
    /// </summary>
    private void OnEnable()
    {
        OpenDialog += OnOpenDialog;
        CloseDialog += OnCloseDialog;
        CloseAllDialogs += OnCloseAllDialogs;
    }

    private void OnDisable()
    {
        OpenDialog -= OnOpenDialog;
        CloseDialog -= OnCloseDialog;
        CloseAllDialogs -= OnCloseAllDialogs;
    }

    private void OnOpenDialog(string dialogName)
    {
        foreach (GameObject dialogGO in Dialogs)
        {
            if (dialogGO.name == dialogName)
            {
                SetDialogActive(dialogGO, true);
            }
        }
    }

    private void OnCloseDialog(string dialogName)
    {
        foreach (GameObject dialogGO in Dialogs)
        {
            if (dialogGO.name == dialogName)
            {
                SetDialogActive(dialogGO, false);
            }
        }
    }

    private void OnCloseAllDialogs()
    {
        foreach (GameObject dialogGO in Dialogs)
        {
            SetDialogActive(dialogGO, false);
        }
    }

    private void SetDialogActive(GameObject gObject, bool active)
    {
        OrientationSwapManager osd = gObject.GetComponent<OrientationSwapManager>();
        if (osd != null)
        {
            if (active)
                osd.DisplayDialog();
            else
                osd.HideDialog();
        }
        else
        {
            if (active)
            {
                gObject.SetActive(true);
            }
            else
            {
                // A dialog that has neither an OrientationSwapManager nor a Dialog is never
                // deactivated by close calls.
                Dialog d = gObject.GetComponent<Dialog>();
                if (d != null)
                {
                    d.Cancel();
                }
            }
        }
    }
}
