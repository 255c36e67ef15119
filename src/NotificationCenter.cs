/*
 * Keeps one process-wide list of observers per notification name and, on a post, wraps sender,
 * name and data in a Notification and sends it by name to each observer's game object.
 */
using System.Collections.Generic;
using UnityEngine;

// The game's notification hub: posting a name calls the method of that name on each observer
// registered under it.
public class NotificationCenter
{
    private static readonly NotificationCenter defaultCenter = new NotificationCenter();
    private readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter()
    {
        return defaultCenter;
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers[name] = new List<Component>();
        }
        observers[name].Add(observer);
    }

    public void PostNotification(Component sender, string name, object data = null)
    {
        if (observers.TryGetValue(name, out List<Component> nameObservers))
        {
            Notification notification = new Notification(sender, name, data);
            // Loops over a copy, so an observer added during delivery cannot break the loop; it
            // receives posts from the next one on.
            foreach (Component observer in nameObservers.ToArray())
            {
                // The message reaches every component on the observer's object, and an observer
                // added twice under one name receives it twice.
                observer.gameObject.SendMessage(name, notification);
            }
        }
    }
}

public class Notification
{
    public Component sender;
    public string name;
    public object data;

    public Notification(Component sender, string name, object data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}
