/*
 * Keeps a list of components for each notification name and delivers a post to each of them:
 * SendMessage on the component's GameObject calls the method named after the notification, passing
 * one Notification with the sender, the name and optional Hashtable data. Components register by
 * AddObserver. A post whose name was never registered does nothing. One shared instance is reached
 * through DefaultCenter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The game's message board: observers are told of a notification by SendMessage(name, notification).
public class NotificationCenter
{
    private static NotificationCenter defaultCenter = new NotificationCenter();
    public static NotificationCenter DefaultCenter
    {
        get { return defaultCenter; }
    }

    private Dictionary<string, List<Component>> notifications = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        if (!notifications.ContainsKey(name))
        {
            notifications[name] = new List<Component>();
        }
        // The same component added twice under one name is kept once, so a post reaches it once.
        if (!notifications[name].Contains(observer))
        {
            notifications[name].Add(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(sender, name, null);
    }

    public void PostNotification(Component sender, string name, Hashtable data)
    {
        List<Component> observers;
        if (!notifications.TryGetValue(name, out observers))
        {
            return;
        }
        // Destroyed components compare equal to null under Unity's == and are dropped here. The
        // loop walks a copy, so a handler that adds an observer cannot break the iteration.
        observers.RemoveAll(o => o == null);
        Notification note = new Notification(sender, name, data);
        foreach (Component observer in observers.ToArray())
        {
            if (observer != null)
            {
                observer.gameObject.SendMessage(name, note);
            }
        }
    }

    /// <summary>
    /// Receiving methods take this as their one parameter.
    /// </summary>
    public class Notification
    {
        public Component sender;
        public string name;
        public Hashtable data;

        public Notification(Component sender, string name, Hashtable data)
        {
            this.sender = sender;
            this.name = name;
            this.data = data;
        }
    }
}
