/*
 * Turns the callback-based Prime31 graphRequest into a coroutine. It issues the request, then
 * yields each frame until the callback has run.
 */
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;


public static class FacebookHelper
{
    public enum GraphRequestResult
    {
        Success,
        Failure,
        Error
    }

    public static IEnumerator GraphRequest(string request, HTTPVerb requestType, Dictionary<string, object> parameters, Action<GraphRequestResult, string, object> completionAction)
    {
        bool actionDone = false;
        Action<string, object> action = (s, o) =>
        {
            // Success needs a null string and a non-null response. Any other combination reports
            // Failure with a null response, still passing the string.
            if ((s == null) && (o != null))
            {
                completionAction(GraphRequestResult.Success, s, o);
            }
            else
            {
                completionAction(GraphRequestResult.Failure, s, null);
            }
            actionDone = true;
        };
        var verb = requestType;
        if (parameters == null)
        {
            Facebook.instance.graphRequest(request, verb, action);
        }
        else
        {
            Facebook.instance.graphRequest(request, verb, parameters, action);
        }
        bool result = true;
        if (result)
        {
            // If the callback fired before this point, the loop exits at once; completionAction
            // always runs before actionDone is set.
            while (!actionDone)
            {
                yield return null;
            }
        }
        else
        {
            completionAction(GraphRequestResult.Error, string.Empty, null);
        }
    }
}
