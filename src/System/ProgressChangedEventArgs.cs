using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace System
{
    /// <summary>
    /// Contains information about how far along an asynchronous operations has progressed.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        private Int64? _completed;
        private Int64? _totalToComplete;

        /// <summary>
        /// Null passes these checks and only negative values are rejected, so a completed count
        /// above the total is accepted.
        /// </summary>
        public ProgressChangedEventArgs(Int64? totalCompleted, Int64? totalToComplete)
        {
            if (totalCompleted.HasValue && (totalCompleted.Value < 0))
            {
                throw new ArgumentException(StringTable.edr(-923106003), StringTable.edr(-923105566));
            }
            if (totalToComplete.HasValue && (totalToComplete.Value < 0))
            {
                throw new ArgumentException(StringTable.edr(-923105559), StringTable.edr(-923105604));
            }

            this.TotalCompleted = totalCompleted;
            this.TotalToComplete = totalToComplete;
        }

        /// <summary>
        /// The quantity of units that have been completed.
        /// </summary>
        public Int64? TotalCompleted
        {
            get { return this._completed; }
            protected set { this._completed = value; }
        }

        /// <summary>
        /// The quantity of units that will have been completed when the operation is done.
        /// </summary>
        public Int64? TotalToComplete
        {
            get { return this._totalToComplete; }
            protected set { this._totalToComplete = value; }
        }

        /// <summary>
        /// The quantity of units remaining that need to be reported complete.
        /// </summary>
        public Int64? TotalRemaining
        {
            get
            {
                // Lifted subtraction, so the result is null if either side is null.
                return TotalToComplete - TotalCompleted;
            }
        }

        /// <summary>
        /// Read-Only. The percentage complete; nullable (a percentage cannot be calculated if the operation really has no bounds).
        /// </summary>
        public int? PercentComplete
        {
            get
            {
                // A null total makes this test false and falls through. A zero total returns null
                // here, which keeps the division below from dividing by zero.
                if ((this.TotalToComplete <= 0))
                {
                    return null;
                }
                else if ((this.TotalCompleted == this.TotalToComplete))
                {
                    return 100;
                }
                else
                {
                    // Integer division truncates: 999 of 1000 gives 99, not 100. The result is
                    // null when either operand is null.
                    Int64? percent = (this.TotalCompleted * 100) / this.TotalToComplete;
                    return percent.HasValue ? (int?)(int)percent.Value : null;
                }
            }
        }
    }
}
