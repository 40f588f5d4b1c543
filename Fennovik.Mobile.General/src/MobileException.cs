namespace Fennovik.Mobile.General
{
    using System;

    /// <summary>
    /// Methods to handle the exception occured while user interacts with mobile
    /// </summary>
    public class MobileException : Exception
    {
        #region “Properties”

        /// <summary>
        /// Gets or sets the friendly error.
        /// </summary>
        /// <value>The friendly error.</value>
        public string FriendlyError { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is thres hold warning.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is thres hold warning; otherwise, <c>false</c>.
        /// </value>
        public bool IsThresHoldWarning { get; set; }

        #endregion

        #region “Constructor”

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileException"/> class.
        /// </summary>
        public MobileException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="list">The list.</param>
        public MobileException(string message, params object[] list)
            : base(string.Format(message, list))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="isThresHoldWarning">if set to <c>true</c> [is thres hold warning].</param>
        /// <param name="list">The list.</param>
        public MobileException(string message, bool isThresHoldWarning, params object[] list)
            : base(string.Format(message, list))
        {
            // Only this constructor sets the flag; every other one leaves it false, and none sets
            // FriendlyError, which stays null until assigned. A bool second argument binds here
            // rather than becoming a format argument, so pass it cast to object to format it. The
            // message goes through string.Format first, so a null message, or a placeholder such
            // as {1} with only one argument, throws before this line runs.
            this.IsThresHoldWarning = isThresHoldWarning;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MobileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MobileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
