/*
 * Draws a Facebook debug section for the control panel: rows of buttons that each fire a Graph API
 * request, plus two text fields for a score and a free request path. Each request hides the panel,
 * runs FacebookHelper.GraphRequest as a coroutine and shows the result kind, status string and
 * payload in an info alert.
 */
using Common.Support;
using Prime31;
using System.Collections.Generic;
using UnityEngine;


public class FacebookControlPanel : MonoBehaviour, IControlPanelDrawer
{
    void IControlPanelDrawer.Draw(Rect r)
    {
        float width = 0.3f;
        float height = 0.05f;
        string s = string.Empty;
        GUILayout.BeginHorizontal();
        {
            if (ControlPanelHelper.Button("Revoke Login (Graph Request)", width, height))
            {
                // A DELETE on me/permissions revokes the app's permissions, while the longer path
                // below revokes only publish_actions.
                GraphRequest("me/permissions", HTTPVerb.DELETE);
            }

            if (ControlPanelHelper.Button("Revoke Publish (Graph Request)", width, height))
            {
                GraphRequest("me/permissions/publish_actions", HTTPVerb.DELETE);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (ControlPanelHelper.Button("Permissions (Graph Request)", width, height))
            {
                GraphRequest("me/permissions", HTTPVerb.GET);
            }

            if (ControlPanelHelper.Button("Me (Graph Request)", width, height))
            {
                GraphRequest("me", HTTPVerb.GET);
            }

            if (ControlPanelHelper.Button("Friends (Graph Request)", width, height))
            {
                GraphRequest("me/friends", HTTPVerb.GET);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (ControlPanelHelper.Button("Scores (Graph Request)", width, height))
            {
                GraphRequest("me/scores", HTTPVerb.GET);
            }

            if (ControlPanelHelper.Button("App Scores (Graph Request)", width, height))
            {
                GraphRequest("YOUR_FACEBOOK_APP_ID/scores", HTTPVerb.GET);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            // The score text comes from field 1, with 1234 passed as its default.
            s = ControlPanelHelper.TextField(1, width, height, "1234");
            // The button is greyed out while the field is empty. GUI.enabled is set back to true
            // afterwards so that later controls stay usable.
            GUI.enabled = (s.Length > 0);
            if (ControlPanelHelper.Button("Post Score (Graph Request)", width, height))
            {
                // The score is sent as the field's string; it is not parsed into a number.
                var dictionary = new Dictionary<string, object>()
                {
                    { "score", s }
                };
                GraphRequest("me/scores", HTTPVerb.POST, dictionary);
            }
            GUI.enabled = true;
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            // Any path typed here is sent as a GET, for example me/friends.
            s = ControlPanelHelper.TextField(2, width, height, "me/friends");
            GUI.enabled = (s.Length > 0);
            if (ControlPanelHelper.Button("Graph Request (GET)", width, height))
            {
                GraphRequest(s, HTTPVerb.GET);
            }
            GUI.enabled = true;
        }
        GUILayout.EndHorizontal();
    }

    void GraphRequest(string request, HTTPVerb requestType, Dictionary<string, object> parameters = null)
    {
        ControlPanel.instance.Hide();
        // The coroutine runs on Toolbox.Coroutines.surrogate rather than on this component.
        Toolbox.Coroutines.surrogate.StartCoroutine(FacebookHelper.GraphRequest(request, requestType, parameters, (r, s, o) =>
        {
            if (r == FacebookHelper.GraphRequestResult.Success)
            {
                // Dictionary responses are logged and shown as JSON through Prime31 extensions.
                // Anything else, including failures with a null payload, is shown with its default
                // formatting.
                if (o is Dictionary<string, object>)
                {
                    var dict = o as Dictionary<string, object>;
                    dict.logObject();    // Prime31.Utils
                    Alert.instance.ShowInfo(request, "{0}\n{1}\n{2}", r, s, dict.toJson());    // Prime31.JsonExtensions
                }
                else
                {
                    Alert.instance.ShowInfo(request, "{0}\n{1}\n{2}", r, s, o);
                }
            }
            else
            {
                Alert.instance.ShowInfo(request, "{0}\n{1}\n{2}", r, s, o);
            }
        }));
    }
}
