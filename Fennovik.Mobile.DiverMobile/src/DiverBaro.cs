/*
 * Represents a Diver logger and a Baro logger that share one MAC address. The constructor takes
 * the MAC address from its first logger, and each logger passed to ProcessLogger, including that
 * first one, fills the slot matching its DiverNumber. Equality, the hash code, sorting and the
 * display string all use MacAddress alone. Two instances with the same address are therefore
 * equal, whatever loggers they hold.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;


namespace Fennovik.Mobile.DiverMobile
{
    public class DiverBaro : IComparable
    {
        #region Public Properties
        public Logger Baro { get; set; }

        public bool Checked { get; set; }

        public Logger Diver { get; set; }

        public string MacAddress { get; set; }

        public string Name { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DiverBaro(Logger logger)
        {
            MacAddress = logger.MacAddress;
            // New entries start checked.
            Checked = true;

            ProcessLogger(logger);
        }

        public void ProcessLogger(Logger logger)
        {
            try
            {
                // If LocationCode is null, Trim throws and the inner catch falls back to
                // DisplayName. The finally fills the logger slot even if that fallback throws too.
                try
                {
                    Name = logger.LocationCode.Trim();
                }
                catch
                {
                    Name = logger.DisplayName;
                }
            }
            finally
            {
                // Diver fills the Diver slot and Baro the Baro slot; any other number
                // leaves both unchanged.
                if (logger.DiverNumber == DiverNumber.Diver)
                {
                    Diver = logger;
                }
                else if (logger.DiverNumber == DiverNumber.Baro)
                {
                    Baro = logger;
                }
            }
        }

        #endregion


        #region IComparable Members

        /// <summary>
        /// Orders by String.Compare on MacAddress, so sorted lists come out in MAC-address order.
        /// </summary>
        public int CompareTo(object obj)
        {
            var theOther = (DiverBaro)obj;
            return String.Compare(MacAddress, theOther.MacAddress);
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (GetType() != obj.GetType())
                return false;

            if (MacAddress.Equals(((DiverBaro)obj).MacAddress))
                return true;

            return false;
        }

        /// <summary>
        /// Hashes the same field that Equals compares, so equal instances land in the same hash
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return MacAddress.GetHashCode();
        }

        public override string ToString()
        {
            return MacAddress;
        }
    }
}
