/*
 * Declares a toast, popups with one to three buttons tagged by a callback string, and an exit
 * prompt taking a language int. OnDialogEscape, OnDialogClickBut and OnAppTryExit match the
 * DialogEscape, DialogClickBut and TryQuitApp events by their parameters.
 */
using System;

namespace CyraTo.Common
{
    public interface ISupport
    {
        event Action<string> DialogEscape;
        event Action<int, string> DialogClickBut;
        event Action<int> TryQuitApp;

        void ShowToast(int _showTime, string _message);
        void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes);
        void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes, string _butNo);
        void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes, string _butNo, string _butLaiter);

        void ShowAppTryExit(int _language);

        void OnDialogEscape(string _callBackParams);
        void OnDialogClickBut(int _butIndex, string _callBackParams);
        void OnAppTryExit(int _result);
    }
}
