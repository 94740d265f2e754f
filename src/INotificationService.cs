/*
 * Notification control: Init, InitialConfirm with a completion callback, title and message setters
 * for gasoline, login bonus, absence and event reminders, and separate refresh calls for push and
 * local notifications.
 */
using System;
using UnityEngine;

public interface INotificationService
{
    void Init();
    void InitialConfirm(Action finishedCallback);
    DateTime lastGotLoginBonusDate { get; set; }
    void SetMaxGasolineNotificationMessage(string title, string message);
    void SetNextLoginBonusNotificationMessage(string title, string message);
    void SetNotLoginNotificationMessage(string title, string message);
    void SetEventEnemyLeaveTime(string leaveTime,string endTime, int offsetSeconds, string message);
    void RefleshPusuNotification();
    void RefleshLocalNotification();
}
public enum Region
{
    Japanese,
    English
}
