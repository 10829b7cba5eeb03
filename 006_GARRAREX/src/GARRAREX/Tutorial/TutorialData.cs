/*
 * Holds an ordered queue of tutorial steps and hands them out front first. Steps come either from
 * a setup object's per-step dictionaries, which are filtered down to enabled ones, or from AddStep
 * calls. ProcessNextStep initialises and dequeues steps until one reports itself valid, while
 * GetNextStep only peeks at the front. CompleteTutorial records progression for the NuxID, when
 * there is one, and then fires the completion callback.
 */
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;

namespace GARRAREX.Tutorial
{
    public class TutorialData
    {
        public int TutorialCount { get { return TutorialList.Count; } }
        public string NuxID { get; }

        List<TutorialStep> TutorialList { get; }
        bool TrackProgression { get; }
        Action OnComplete { get; }

        public TutorialData(string nuxID, bool trackProgression, Action onComplete = null)
        {
            NuxID = nuxID;
            TrackProgression = trackProgression;
            OnComplete = onComplete;
            TutorialList = new List<TutorialStep>();
        }

        public TutorialData(TutorialSetup setup, Action onComplete = null)
        {
            // Capacity is sized for every setup entry, but empty or disabled entries are skipped,
            // so the list can end up shorter.
            TutorialList = new List<TutorialStep>(setup.StepData.Count);
            NuxID = setup.NuxID;
            TrackProgression = setup.TriggerProgression;
            OnComplete = onComplete;

            // The index counts only the steps that are kept. It starts at 1 and advances only
            // after an enabled step is added, so entries [enabled, disabled, enabled] give the
            // kept steps 1 and 2.
            int index = 1;
            foreach (Dictionary<string, object> item in setup.StepData)
            {
                // Null or empty entries raise a debug message and are skipped without using up an
                // index.
                if (item != null && item.Count > 0)
                {
                    TutorialStep step = new TutorialStep(item, index);
                    if (step.Enabled == true)
                    {
                        TutorialList.Add(step);
                        index++;
                    }
                }
                else
                    DebugAssert.Message("Tutorial step data missing");

            }
        }

        public void AddStep(TutorialStep step)
        {
            TutorialList.Add(step);
        }

        void RemoveStep()
        {
            TutorialList.RemoveAt(0);
        }

        public TutorialStep ProcessNextStep()
        {
            TutorialStep step = null;
            //iterate through each step until it finds a valid one
            do
            {
                // Each pass peeks at the front step, and Initialise runs before the validity
                // check, so a step is initialised even when it is then dropped as invalid.
                step = GetNextStep();
                if (step == null)
                {
                    DebugAssert.Message("No tutorial step found");
                    return null;
                }

                step.Initialise();
                // The step is removed whether or not it is valid, so invalid steps are discarded
                // for good and the loop moves on to the next one.
                RemoveStep();

            } while (step.IsValid() == false);

            return step;
        }

        public TutorialStep GetNextStep()
        {
            if (TutorialList.Count > 0)
                return TutorialList[0];
            return null;
        }

        public void CompleteTutorial()
        {
            // Without a NuxID there is no progression to record, so only the callback runs.
            if (string.IsNullOrEmpty(NuxID) == true)
            {
                OnComplete.AttemptInvoke();
                return;
            }

            // The tracking flag from construction decides how progression is recorded for the nux
            // looked up by NuxID.
            Services.TutorialManager.CompleteProgression(TrackProgression, true, TutorialManager.GetTutorialNux(NuxID));
            OnComplete.AttemptInvoke();
        }
    }
}
