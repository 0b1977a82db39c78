/*
 * Lights one tick per completed mission among the first three of the current set.
 */
using UnityEngine;

public class MissionProgressBar : MyMonoBehaviour {
    [SerializeField] public SpriteMeshAtlasExt[] ticks; // tick goes opaque when a mission is completed.

    protected override void Awake() {
        base.Awake();
    }

    void Paint() {
        int numCompletedMissions = 0;

        MissionSet set = Missions.instance.missionSet;
        // Reads only missions 0 to 2, so the set needs at least three missions and ticks needs
        // three entries. For example, two completed missions show ticks 0 and 1.
        for (int i = 0; i < 3; i++) {
            if (set.missions[i].completed) {
                numCompletedMissions++;
            }
        }

        // assume numTicks is 3.
        ticks[0].visible = numCompletedMissions > 0;
        ticks[1].visible = numCompletedMissions > 1;
        ticks[2].visible = numCompletedMissions > 2;
    }

    void UITab_Message_Show() {
        Paint();
    }

    void UITab_Message_Refresh() {
        Paint();
    }
}
