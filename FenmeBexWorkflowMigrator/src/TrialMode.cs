/*
 * Immutable record of trial state: whether trial mode is on, whether it has expired and how many
 * days are left.
 */
using System;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using TaskDialogInterop;
using System.Drawing.Imaging;
using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator
{
    public class TrialMode
    {
        public TrialMode()
            : this(false, false, 1)
        { }

        public TrialMode(bool isTrialMode, bool isExpired, int daysLeft)
        {
            IsTrialMode = isTrialMode;
            if (isTrialMode)
            {
                // Zero or negative days forces expiry whatever isExpired says; for example,
                // daysLeft 0 gives IsExpired true.
                IsExpired = daysLeft > 0 ? isExpired : true;
                DaysLeft = daysLeft;
            }

            // With trial mode off, IsExpired and DaysLeft keep their default values of false and
            // 0, even though the parameterless constructor passes 1.
            if (!IsTrialMode && IsExpired)
            {
                throw new ArgumentException("isExpired can't be true if trial mode is disabled.");
            }
        }

        public bool IsTrialMode { get; }
        public bool IsExpired { get; }
        public int DaysLeft { get; }
    }
}
