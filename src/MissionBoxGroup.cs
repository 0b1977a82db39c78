/*
 * Relays skip presses from the static MissionBox.onSkipButton to onSkipMission as a mission index,
 * only for boxes listed in this group.
 */
using System;
using System.Linq;
using UnityEngine;

public class MissionBoxGroup : MyMonoBehaviour {
    public Action<int> onGotoMission;
    public Action<int> onSkipMission;
    [SerializeField] public MissionBox[] boxes;

    protected override void Awake() {
        base.Awake();
    }

    void Start() {
        MissionBox.onSkipButton += OnSkip;
    }

    void OnDestroy() {
        MissionBox.onSkipButton -= OnSkip;
    }

    void OnSkip(MissionBox box) {
        if (boxes.Contains(box)) {
            if (onSkipMission != null) {
                onSkipMission(box.index);
            }
        }
    }
}
