/*
 * Abstract base for a platform posting back end whose virtual IsLoggedIn, LogIn, LogOut and Post
 * all return false here. A subclass brackets each call with the protected helpers. LOG_IN_BEGIN or
 * POST_BEGIN stores the completion callback and marks the operation in progress, and LOG_IN_END or
 * POST_END invokes that callback and clears the mark. The in-progress table is static, so all
 * instances share it. The static onOperationBegan and onOperationEnded hooks fire around each
 * bracket. Every helper reads settings.debugLogging, so settings must be assigned before any of
 * them runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class TWSystem : MonoBehaviour
{
    public enum Operation
    {
        LogIn,
        Post
    }

    public static Action<Operation> onOperationBegan;
    public static Action<Operation> onOperationEnded;
    /// <summary>
    /// Static and created only in Awake. IsOperationInProgress throws until some instance has
    /// woken, and each later Awake replaces the table and resets every flag to false.
    /// </summary>
    static Dictionary<Operation, bool> _operations;
    Action<bool, string> _logInAction;
    Action<bool, string> _postAction;

    public TWManager.Settings settings { get; set; }

    public Action<bool> onLoggedIn;

    public static bool IsOperationInProgress(Operation op)
    {
        return _operations [op];
    }

    protected virtual void Awake()
    {
        var values = Enum.GetValues(typeof(Operation));
        // Gives every Operation value a key set to false, so the indexer lookups never fail for a
        // defined value.
        _operations = new Dictionary<Operation, bool>(values.Length);
        foreach (Operation op in values)
        {
            _operations.Add(op, false);
        }
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void Init()
    {
    }

    public virtual bool IsLoggedIn()
    {
        return false;
    }

    public virtual bool LogIn(Action<bool, string> onCompletionAction)
    {
        return false;
    }

    public virtual bool LogOut()
    {
        return false;
    }

    public virtual bool Post(string text, Action<bool, string> onCompletionAction)
    {
        return false;
    }

    protected void INIT()
    {
        if (settings.debugLogging)
            ;
    }

    protected void ON_LOGGED_IN(bool isLoggedIn)
    {
        if (settings.debugLogging)
            ;
        // A null check guards the call, so with no subscriber the login state change is simply not
        // reported.
        if (null != onLoggedIn)
            onLoggedIn(isLoggedIn);
    }

    protected void LOG_IN_BEGIN(Action<bool, string> action)
    {
        if (settings.debugLogging)
            ;
        OnOperationBegan(Operation.LogIn);
        // Only one callback is stored per operation. A second LOG_IN_BEGIN before LOG_IN_END
        // replaces the first callback, and that callback is never called.
        _logInAction = action;
    }

    protected void LOG_IN_END(bool success, string s)
    {
        if (settings.debugLogging)
            ;
        // The callback runs before the in-progress flag is cleared, so code inside it still sees
        // the login as in progress.
        if (null != _logInAction)
            _logInAction(success, s);
        OnOperationEnded(Operation.LogIn);
    }

    protected void LOG_OUT()
    {
        if (settings.debugLogging)
            ;
    }

    protected void POST_BEGIN(string text, Action<bool, string> action)
    {
        if (settings.debugLogging)
            ;
        OnOperationBegan(Operation.Post);
        _postAction = action;
    }

    protected void POST_END(bool success, string s)
    {
        if (settings.debugLogging)
            ;
        if (null != _postAction)
            _postAction(success, s);
        OnOperationEnded(Operation.Post);
    }

    void OnOperationBegan(Operation operation)
    {
        _operations [operation] = true;
        if (null != onOperationBegan)
            onOperationBegan(operation);
    }

    void OnOperationEnded(Operation operation)
    {
        // The ended hook also fires while the flag is still true. The flag drops to false only
        // after every handler has returned.
        if (null != onOperationEnded)
            onOperationEnded(operation);
        _operations [operation] = false;
    }
}
