// Stand-in for Android.App.Activity: the screen the phone runs. The phone's launcher calls
// PerformCreate as Android does when it starts the activity, and OnBackPressed for the back key.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        /// <summary>Raised when the activity finishes (back at its first screen, or quit).</summary>
        public event EventHandler Finished;

        public bool IsFinishing { get; private set; }

        bool _calledOnCreate;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            _calledOnCreate = true;
        }

        /// <summary>What Android calls to create the activity; savedInstanceState is null on a fresh start.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            _calledOnCreate = false;
            OnCreate(savedInstanceState);
            // As on Android, an activity whose OnCreate skips base.OnCreate fails to start.
            if (!_calledOnCreate)
                throw new InvalidOperationException($"Activity {GetType().Name} did not call through to base.OnCreate()");
        }

        /// <summary>With nothing left to go back to, the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Finished?.Invoke(this, EventArgs.Empty);
        }
    }
}
