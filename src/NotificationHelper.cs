using UnityEngine;

/// <summary>
/// Queues the spanner banner with correctly pluralised text.
/// </summary>
public static class NotificationHelper
{
    public static void Spanners(int count)
    {
        // Localised string done here, because its a plurals hint...
        string text;
        // Count 1 uses the singular key; every other count, including 0, uses the plural with the
        // number.
        if (count == 1)
        {
            text = Text.Get("spanner_awarded");
        }
        else
        {
            text = Text.Get("spanners_awarded", count);
        }

        Notification.instance.AddPendingNotification(NotificationType.Spanners, text);
    }
}
