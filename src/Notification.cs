/*
 * Queues on-screen banners and plays them one at a time. AddPendingNotification appends to a
 * first-in first-out list that is created in Awake, so no notification can be added before Awake.
 * A coroutine started in Start takes one entry at a time. UpdateSprites activates the matching
 * sprite group and fills its text and context, then the shared root slides in, holds, and slides
 * out. Listeners on the static onNotification are told each type once it has finished sliding in.
 * Debug entries from the control panel and the context menu all go through the same queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Support;

public class Notification : MyMonoBehaviour, IControlPanelDrawer
{
    static Notification _instance;
    /// <summary>
    /// This is raised with the notification type when the banner reaches the centre, not when it is
    /// queued.
    /// </summary>
    public static Action<NotificationType> onNotification;
    public Transform root;
    public SpriteMeshAtlasExt missionSetComplete;
    public SpriteMeshAtlasExt missionSetCompleteMultiplier;
    public SpriteMeshAtlasExt missionSetCompleteSpecialFridge;
    public SpriteMeshAtlasExt missionComplete;
    public SpriteMeshGlyphExt missionCompleteText;
    public SpriteMeshAtlasExt missionHint;
    public SpriteMeshGlyphExt missionHintText;
    public MissionBar missionBar;
    public SpriteMeshAtlasExt challengeComplete;
    public SpriteMeshAtlasExt challengeCompleteFridge;
    public SpriteMeshAtlasExt challengeCompleteNuts;
    public SpriteMeshGlyphExt challengeCompleteNutsText;
    public SpriteMeshAtlasExt challengeProgress;
    public SpriteMeshGlyphExt challengeProgressText;
    public SpriteMeshAtlasExt weeklyChallengeComplete;
    public SpriteMeshAtlasExt weeklyChallengeCompleteFridge;
    public SpriteMeshAtlasExt weeklyChallengeProgress;
    public SpriteMeshGlyphExt weeklyChallengeProgressText;
    public SpriteMeshAtlasExt spanners;
    public SpriteMeshGlyphExt spannersText;

    /// <summary>
    /// The list is created in Awake with a capacity of 4. Entries leave it in the order they were
    /// added.
    /// </summary>
    List<PendingNotification> _pendingNotifications;

	#region IControlPanelDrawer

    /// <summary>
    /// Each button hides the control panel before it queues its sample notification.
    /// </summary>
    void IControlPanelDrawer.Draw(Rect rect)
    {
        float width = 0.33f;
        float height = 0.05f;

        if (ControlPanelHelper.Button("MissionComplete", width, height))
        {
            ControlPanel.instance.Hide();
            DevMissionComplete();
        }

        if (ControlPanelHelper.Button("MissionSetComplete", width, height))
        {
            ControlPanel.instance.Hide();
            DevMissionSetComplete();
        }

        if (ControlPanelHelper.Button("MissionHint", width, height))
        {
            ControlPanel.instance.Hide();
            DevMissionHint();
        }

        if (ControlPanelHelper.Button("WeeklyChallengeProgress", width, height))
        {
            ControlPanel.instance.Hide();
            DevWeeklyChallengeProgress();
        }

        if (ControlPanelHelper.Button("WeeklyChallengeComplete", width, height))
        {
            ControlPanel.instance.Hide();
            DevWeeklyChallengeComplete();
        }

        if (ControlPanelHelper.Button("DailyChallengeProgress", width, height))
        {
            ControlPanel.instance.Hide();
            DevDailyChallengeProgress();
        }

        if (ControlPanelHelper.Button("DailyChallengeComplete", width, height))
        {
            ControlPanel.instance.Hide();
            DevDailyChallengeComplete();
        }

        if (ControlPanelHelper.Button("1 Spanner", width, height))
        {
            ControlPanel.instance.Hide();
            DevSpanners1();
        }

        if (ControlPanelHelper.Button("10 Spanners", width, height))
        {
            ControlPanel.instance.Hide();
            DevSpanners10();
        }
    }

	#endregion
	
    public static Notification instance { get { return _instance; } }

    protected override void Awake()
    {
        base.Awake();

        // Only one instance is expected. A later Awake replaces the static reference.
        _instance = this;

        _pendingNotifications = new List<PendingNotification>(4);
    }

    void Start()
    {
        localPositionX = 0f;
        localPositionY = 0f;
        // Every banner group is moved to the root's origin, so whichever group is active is drawn
        // at the same place while the root moves.
        challengeProgress.transform.localPosition = Vector3.zero;
        challengeComplete.transform.localPosition = Vector3.zero;
        missionComplete.transform.localPosition = Vector3.zero;
        missionSetComplete.transform.localPosition = Vector3.zero;
        missionHint.transform.localPosition = Vector3.zero;
        weeklyChallengeComplete.transform.localPosition = Vector3.zero;
        weeklyChallengeProgress.transform.localPosition = Vector3.zero;
		spanners.transform.localPosition = Vector3.zero;
        // With null the type is Unknown, so every banner group starts hidden.
        UpdateSprites(null);
        StartCoroutine("UpdateCR");
    }

    public void AddPendingNotification(NotificationType type, string text, object context = null)
    {
        var notification = new PendingNotification();
        notification.type = type;
        notification.text = text;
        notification.context = context;
        _pendingNotifications.Add(notification);
	}

    /// <summary>
    /// One notification takes the whole cycle, and the next is not dequeued until this one has left
    /// the screen.
    /// </summary>
    IEnumerator UpdateCR()
    {
        float end = 1600f;
        float start = -end;
        float speed = 5000f;

        root.SetLocalPositionX(start);

        while (true)
        {
            if (_pendingNotifications.Count > 0)
            {
                PendingNotification notification = _pendingNotifications.First();
                _pendingNotifications.RemoveAt(0);

                UpdateSprites(notification);

                root.SetLocalPositionX(start);
                // Each banner enters at height 900 from the left at x = -1600.
                root.SetLocalPositionY(900f);

                // At 5000 units per second the slide from -1600 to 0 takes about 0.32 seconds. A
                // frame that overshoots past 0 is clamped back to 0.
                while (root.localPosition.x < 0f)
                {
                    root.OffsetLocalPositionX(speed * MyTime.deltaTime);
                    if (root.localPosition.x > 0f)
                    {
                        root.SetLocalPositionX(0f);
                    }
                    yield return null;
                }

                if (onNotification != null)
                {
                    onNotification(notification.type);
                }

                // Mission hints stay for 3 seconds and every other type for 1.5. The wait runs
                // through the Toolbox helper with MyTime.DeltaTime.
                float holdTime = 1.5f;
                if (notification.type == NotificationType.MissionHint)
                {
                    holdTime = 3f;
                }

                yield return StartCoroutine(Toolbox.Coroutines.WaitForSeconds(holdTime, MyTime.DeltaTime));

                // The exit is not clamped, so x ends at or past 1600 and is then reset to the
                // start.
                while (root.localPosition.x < end)
                {
                    root.OffsetLocalPositionX(speed * MyTime.deltaTime);
                    yield return null;
                }

                root.SetLocalPositionX(start);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Exactly the group for the notification's type is activated and all others are deactivated.
    /// After that, only the fields that type uses are updated.
    /// </summary>
    void UpdateSprites(PendingNotification n)
    {
        NotificationType type = NotificationType.Unknown;
        string text = string.Empty;
        if(n != null)
        {
            type = n.type;
            text = n.text;
        }

        challengeProgress.gameObject.SetActive(type == NotificationType.DailyChallengeProgress);
        challengeComplete.gameObject.SetActive(type == NotificationType.DailyChallengeComplete);
        missionComplete.gameObject.SetActive(type == NotificationType.MissionComplete);
        missionSetComplete.gameObject.SetActive(type == NotificationType.MissionSetComplete);
        missionHint.gameObject.SetActive(type == NotificationType.MissionHint);
        weeklyChallengeComplete.gameObject.SetActive(type == NotificationType.WeeklyChallengeComplete);
        weeklyChallengeProgress.gameObject.SetActive(type == NotificationType.WeeklyChallengeProgress);
        spanners.gameObject.SetActive(type == NotificationType.Spanners);

        if (type == NotificationType.WeeklyChallengeComplete)
        {
            weeklyChallengeCompleteFridge.visible = true;
        }
        else if (type == NotificationType.WeeklyChallengeProgress)
        {
            // An empty text leaves the label showing whatever it showed last time.
            if (!string.IsNullOrEmpty(text))
            {
                UIHelper.SetText(weeklyChallengeProgressText, text);
            }
        }
        else if (type == NotificationType.DailyChallengeProgress)
        {
            if (!string.IsNullOrEmpty(text))
            {
                UIHelper.SetText(challengeProgressText, text);
            }
        }
        else if (type == NotificationType.DailyChallengeComplete)
        {
            // The context is either the nuts earned, passed as a string, or anything else.
            // Anything that is not a string shows the fridge art instead of the nuts icon and
            // count.
            string nutsEarned = n.context as string;
            if(nutsEarned == null)
            {
                challengeCompleteFridge.visible = true;
                challengeCompleteNuts.visible = false;
                challengeCompleteNutsText.visible = false;
            }
            else
            {
                challengeCompleteFridge.visible = false;
                challengeCompleteNuts.visible = true;
                challengeCompleteNutsText.visible = true;
                UIHelper.SetText(challengeCompleteNutsText, nutsEarned);
            }
        }
        else if (type == NotificationType.MissionComplete)
        {
            if (!string.IsNullOrEmpty(text))
            {
                UIHelper.SetText(missionCompleteText, text);
            }
        }
        else if (type == NotificationType.MissionSetComplete)
        {
            // The context string picks which extra mark is shown: "multiplier" shows the
            // multiplier sprite and "fridge" shows the special fridge sprite.
            string specialId = n.context as string;
            missionSetCompleteMultiplier.visible = specialId.IsSameAs("multiplier");
            missionSetCompleteSpecialFridge.visible = specialId.IsSameAs("fridge");
        }
        else if (type == NotificationType.MissionHint)
        {
            if (!string.IsNullOrEmpty(text))
            {
                UIHelper.SetText(missionHintText, text);
            }

            // The context is dereferenced here, so a MissionHint must be queued with a
            // MissionSet.Mission as its context.
            MissionSet.Mission mission = n.context as MissionSet.Mission;
            if (mission.completed)
            {
                missionBar.gameObject.SetActive(false);
            }
            else
            {
                missionBar.gameObject.SetActive(true);
                // The bar is pointed at the mission's index and then told to repaint through
                // SendMessage.
                missionBar.index = mission.index;
                missionBar.SendMessage("Paint");
            }
        }
        else if (type == NotificationType.Spanners)
        {
            if (!string.IsNullOrEmpty(text))
            {
                UIHelper.SetText(spannersText, text);
            }
        }
    }

    [ContextMenu("Mission Complete")]
    void DevMissionComplete()
    {
        AddPendingNotification(NotificationType.MissionComplete, "Mission Complete");
    }

    [ContextMenu("Mission Set Complete")]
    void DevMissionSetComplete()
    {
        AddPendingNotification(NotificationType.MissionSetComplete, "Mission Set Complete", "multiplier");
    }

    [ContextMenu("Mission Hint")]
    void DevMissionHint()
    {
        // This sample uses the first mission of the current mission set as the hint's context.
        MissionSet.Mission mission = Missions.instance.missionSet.missions[0];
        AddPendingNotification(NotificationType.MissionHint, "Mission Hint", mission);
    }

    [ContextMenu("Weekly Challenge Progress")]
    void DevWeeklyChallengeProgress()
    {
        AddPendingNotification(NotificationType.WeeklyChallengeProgress, "Weekly Challenge Progress");
    }

    [ContextMenu("Weekly Challenge Complete")]
    void DevWeeklyChallengeComplete()
    {
        AddPendingNotification(NotificationType.WeeklyChallengeComplete, "Weekly Challenge Complete");
    }

    [ContextMenu("Daily Challenge Progress")]
    void DevDailyChallengeProgress()
    {
        AddPendingNotification(NotificationType.DailyChallengeProgress, "Daily Challenge Progress");
    }

    [ContextMenu("Daily Challenge Complete")]
    void DevDailyChallengeComplete()
    {
        AddPendingNotification(NotificationType.DailyChallengeComplete, "Daily Challenge Complete");
    }

	[ContextMenu("Spanners (1)")]
    void DevSpanners1()
    {
        AddPendingNotification(NotificationType.Spanners, "1 Spanner Awarded");
    }

	[ContextMenu("Spanners (10)")]
    void DevSpanners10()
    {
        AddPendingNotification(NotificationType.Spanners, "10 Spanners Awarded");
    }

    /// <summary>
    /// One queued entry. Its context holds data specific to the type, such as a Mission, a string
    /// of nuts earned, or a string that marks a special set.
    /// </summary>
    class PendingNotification
    {
        public NotificationType type;
        public string text;
        public object context;
    }
}
