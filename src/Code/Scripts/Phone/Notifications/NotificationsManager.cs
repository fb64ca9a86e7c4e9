/*
 * Keeps notification scheduling in one singleton that, on each scene load, registers once, and
 * only after the player's GDPR consent is true; registration only logs. The scheduling overloads
 * turn a delay into a local DateTime and pass it to one method, which reports an empty body and
 * then cancels by id.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using PrireRel.Account;

using UnityEngine;


public class NotificationsManager : UnitySingleton<NotificationsManager>
{
    /// <summary>
    /// Set before Register runs, so later scene loads skip it; while consent is false it stays
    /// false and each load tries again.
    /// </summary>
    bool _registered = false;
    string NOTIFICATION_ID = "id";
    Dictionary<string, IDictionary> _userInfos = new Dictionary<string, IDictionary>();

    protected override void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
        TryRegister();
    }

    void TryRegister()
    {
        if (!PlayerAccount.GetOrCreateInstance.GDPR_Accepted.Value)
            return;

        if (_registered)
            return;

        _registered = true;
        Register();
    }

    void Register()
    {
        Debug.Log("Register notifications");
    }

    public void ScheduleNotif(string id, double seconds, string message)
    {
        // The cast drops the fraction, so 2.9 seconds becomes 2.
        ScheduleNotif(id, (int)seconds, message);
    }

    public void ScheduleNotif(string id, int seconds, string message)
    {
        // DateTime.Now is local time, not UTC.
        DateTime dateTime = DateTime.Now.AddSeconds(seconds);
        ScheduleNotif(id, dateTime, message);
    }

    public void ScheduleNotif(string id, DateTime dateTime, string body)
    {
        if (string.IsNullOrEmpty(body))
        {
            Debug.LogError("Bad notification : empty body!!!");
        }

        // This still runs for an empty body, because the error above is only logged.
        CancelNotificationById(id);
    }

    void CancelAllNotifications()
    {
    }

    public void CancelNotificationById(string id)
    {
    }

    protected override bool OrderDontDestroyOnLoad { get { return true; } }
}
