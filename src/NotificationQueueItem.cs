/*
 * Holds a string ID paired with an Action to invoke.
 */
using System;

public class NotificationQueueItem
{
    public string ID;
    public Action action;
}
