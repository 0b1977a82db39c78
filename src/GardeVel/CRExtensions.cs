/*
 * Adds state-aware helpers to CR: RunOrResume starts a stopped coroutine or resumes a paused one
 * and leaves a running one alone, and PauseIfRunning pauses only a running one.
 */
using UnityEngine;
using GardeVel;

namespace GardeVel
{
    public static class CRExtensions
    {
        public static void RunOrResume(this CR cr)
        {
            if (cr.state == CR.State.Stopped)
            {
                cr.Run(null);
            }
            else if (cr.state == CR.State.Paused)
            {
                cr.Resume();
            }
        }

        public static void PauseIfRunning(this CR cr)
        {
            if (cr.state == CR.State.Running) cr.Pause();
        }
    }
}
