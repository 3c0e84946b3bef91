/*
 * Shows the current date and time in a set of labels, each formatted with its own field's format
 * string. BindFields must run first: it swaps each label's numeric Tag for its field info, which
 * the tick handler later reads back. StartOrStopTimer creates or disposes a one-second threading
 * timer, and ResumeOrPauseTimer pauses or restarts an existing one. Each tick is posted to the
 * labels' UI thread and rewrites only text that changed.
 */
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using System;
using System.Threading;

internal sealed class DateTimeManager
{
    LabelPlus[] DateTimeControls;

    Timer Timer1;

    internal DateTimeManager(LabelPlus[] pDateTimeControls)
    {
        DateTimeControls = pDateTimeControls;
    }

    internal void BindFields(AppMainInfo pApp, System.Collections.Generic.List<ICaptureField> pSaveFields)
    {
        int indexOf;
        AppFieldInfo aField;

        for (var i = 0; i < DateTimeControls.Length; i++)
        {
            // On entry Tag holds a 1-based field position, e.g. Tag 3 selects pApp.Fields[2];
            // afterwards it holds the AppFieldInfo, so this binding can run only once per label
            // set.
            indexOf = (int)DateTimeControls[i].Tag - 1;

            aField = pApp.Fields[indexOf];
            DateTimeControls[i].Tag = aField;

            // Only fields with a nonzero CaptureOrder are added to the saved fields.
            if (aField.CaptureOrder != 0)
                pSaveFields.Add(DateTimeControls[i]);

            // The field's DefaultValue is used as the date/time format string.
            DateTimeControls[i].Text = DateTime.Now.ToString(aField.DefaultValue);
        }
    }

    internal void StartOrStopTimer(bool pEnabled)
    {
        if (DateTimeControls == null || DateTimeControls.Length == 0)
        {
            return;
        }

        // Enabling while a timer exists does nothing; the first tick comes after one second.
        if (pEnabled && Timer1 == null)
        {
            Timer1 = new Timer(Timer1_Tick, null, 1000, 1000);
        }
        else if (!pEnabled && Timer1 != null)
        {
            ResumeOrPauseTimer(false);
            Timer1.Dispose();
            Timer1 = null;
        }
    }

    internal void ResumeOrPauseTimer(bool pEnabled)
    {
        if (DateTimeControls.Length == 0)
            return;

        if (pEnabled)
        {
            // Refreshes at once instead of waiting a full second after resuming.
            Timer1_Tick(null);
            Timer1.Change(1000, 1000);
        }
        else
        {
            Timer1.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }

    private void Timer1_Tick(object pObject)
    {
        // Timer callbacks run on a thread-pool thread, so the update is posted to the first
        // label's UI thread and re-enters here through RefreshTime.
        if (DateTimeControls[0].InvokeRequired)
        {
            DateTimeControls[0].BeginInvoke(new Action(RefreshTime));
            return;
        }

        var aDateTime = DateTime.Now;
        string aNowDateTimeString;

        for (var i = 0; i < DateTimeControls.Length; i++)
        {
            aNowDateTimeString = aDateTime.ToString((DateTimeControls[i].Tag as AppFieldInfo).DefaultValue);
            // Skipping unchanged text avoids a repaint every second when the format is coarser
            // than seconds, e.g. "HH:mm".
            if (aNowDateTimeString != DateTimeControls[i].Text)
                DateTimeControls[i].Text = aNowDateTimeString;
        }
    }

    private void RefreshTime()
    {
        Timer1_Tick(null);
    }
}
