using EntitySpaces.Interfaces;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.General;
using System;
using System.Linq;

namespace Fennovik.Mobile.Communication
{
    /// <summary>
    /// Model for a logger.
    /// </summary>
    public class Logger
    {
        #region :: Private fields ::

        /// <summary>
        /// Whether this logger should be skipped during processing.
        /// </summary>
        private bool _skip;

        /// <summary>
        /// The starting address of the datablocks to read.
        /// </summary>
        private int _dataBlockNumberStartAddress;

        /// <summary>
        /// Whether an existing datablock number should be used.
        /// </summary>
        private bool _useExistingDataBlockNumber;

        /// <summary>
        /// The software version of this logger type.
        /// </summary>
        private string _softwareVersion;

        /// <summary>
        /// The number of blocks of the M40 memory to read.
        /// </summary>
        private int _memoryBlockNumberToRead;

        /// <summary>
        /// The current battery voltage of the logger.
        /// </summary>
        private string _batteryVoltage;

        /// <summary>
        /// The current signal strength of the lgoger.
        /// </summary>
        private int _signalStrength;

        /// <summary>
        /// The current correlation level of the logger.
        /// </summary>
        private int _correlationLevel;

        /// <summary>
        /// The current datetime of the logger.
        /// </summary>
        private DateTime _datetime;

        /// <summary>
        /// The current status of the logger.
        /// </summary>
        private string _status;

        /// <summary>
        /// The free memory available on the logger given as a percentage.
        /// </summary>
        private string _freeMemory;

        /// <summary>
        /// The database record of the logger.
        /// </summary>
        private readonly TblLogger _logger = new TblLogger();

        /// <summary>
        /// The datablocks read that have not been saved yet.
        /// </summary>
        private TblLoggerDataCollection _loggerData = new TblLoggerDataCollection();

        #endregion

        #region :: Constructor ::

        /// <summary>
        /// Initialises an instance of <see cref="Logger" />.
        /// </summary>
        /// <param name="macAddress">The MAC address identifier of the logger.</param>
        /// <param name="diverNumber">The type of the logger.</param>
        public Logger(string macAddress, DiverNumber diverNumber)
        {
            // The connection is opened before any query or save runs against the local database.
            DatabaseConnection.ConnectToDatabase();

            _logger.LgMacAddress = macAddress;
            _logger.DnNumber = (int)diverNumber;
            // A new logger is always processed until SkipLogger is called.
            Skip = false;
        }

        #endregion

        #region :: Properties ::

        /// <summary>
        /// Gets whether this logger should be skipped during processing.
        /// </summary>
        public bool Skip
        {
            get { return _skip; }
            private set { _skip = value; }
        }

        /// <summary>
        /// Gets the starting address of the datablocks to read.
        /// </summary>
        public int DataBlockNumberStartAddress
        {
            get { return _dataBlockNumberStartAddress; }
            private set { _dataBlockNumberStartAddress = value; }
        }

        /// <summary>
        /// Gets whether an existing datablock number should be used.
        /// </summary>
        public bool UseExistingDataBlockNumber
        {
            get { return _useExistingDataBlockNumber; }
            private set { _useExistingDataBlockNumber = value; }
        }

        /// <summary>
        /// Gets or sets the software version of this logger type.
        /// </summary>
        public string SoftwareVersion
        {
            get { return _softwareVersion; }
            set { _softwareVersion = value; }
        }

        /// <summary>
        /// Gets or sets the number of blocks of the M40 memory to read.
        /// </summary>
        public int MemoryBlockNumberToRead
        {
            get { return _memoryBlockNumberToRead; }
            set { _memoryBlockNumberToRead = value; }
        }

        /// <summary>
        /// Gets the ID of the logger.
        /// </summary>
        public int? Id
        {
            get
            {
                return _logger.LgId;
            }
        }

        /// <summary>
        /// Gets the MAC address identifier of the logger.
        /// </summary>
        public string MacAddress
        {
            get
            {
                return _logger.LgMacAddress;
            }
        }

        /// <summary>
        /// Gets the display name for identifying this logger.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A logger without an Id shows its MAC address. A Diver shows its trimmed location
                // code, or the MAC address when no location code is set. Other types show the
                // trimmed serial number.
                return string.Format("{0} [{1}]", 
                    Id.HasValue
                    ? DiverNumber == DiverNumber.Diver ? LocationCode == null ? MacAddress : LocationCode.Trim() : SerialNumber.Trim() 
                    : MacAddress, 
                    DiverNumber);
            }
        }

        /// <summary>
        /// Gets the type of the logger.
        /// </summary>
        public DiverNumber DiverNumber
        {
            get
            {
                // A record without a type number is treated as a Diver.
                return (_logger.DnNumber != null) ?
                    (DiverNumber)_logger.DnNumber : DiverNumber.Diver;
            }
        }

        /// <summary>
        /// Gets or sets the actual type of the logger. 
        /// From list of available types in database.
        /// </summary>
        public int? LoggerType
        {
            get
            {
                return _logger.LtType;
            }
            set
            {
                _logger.LtType = value;
            }
        }

        /// <summary>
        /// Gets or sets the scan channel of the logger.
        /// </summary>
        public int Channel
        {
            // The channel is held only in memory and is never written to the logger record.
            get { return _channel; }
            set { _channel = value; }
        }

        /// <summary>
        /// Gets or sets the location code of the logger.
        /// </summary>
        public string LocationCode
        {
            get
            {
                return _logger.LgLocationCode;
            }
            set
            {
                _logger.LgLocationCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of the instrument.
        /// </summary>
        public string InstrumentNumber
        {
            get
            {
                return _logger.LgInstrumentNumber;
            }
            set
            {
                _logger.LgInstrumentNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the serial number of the logger.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _logger.LgSerialNumber;
            }
            set
            {
                _logger.LgSerialNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the datetime this logger was started up.
        /// </summary>
        public DateTime? StartupTime
        {
            get
            {
                return _logger.LgStartupTime;
            }
            set
            {
                _logger.LgStartupTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the datetime this logger was last processed.
        /// </summary>
        public DateTime? LastProcessTime
        {
            get
            {
                return _logger.LgLastProcessTime;
            }
            set
            {
                _logger.LgLastProcessTime = value;
            }
        }

        /// <summary>
        /// Gets the current battery voltage of the logger.
        /// </summary>
        public string BatteryVoltage
        {
            get { return _batteryVoltage; }
            // These readings are not stored in the logger record. They are set from within this
            // assembly and are lost when the instance is discarded.
            internal set { _batteryVoltage = value; }
        }

        /// <summary>
        /// Gets the current signal strength of the lgoger.
        /// </summary>
        public int SignalStrength
        {
            get { return _signalStrength; }
            internal set { _signalStrength = value; }
        }

        /// <summary>
        /// Gets the current correlation level of the logger.
        /// </summary>
        public int CorrelationLevel
        {
            get { return _correlationLevel; }
            internal set { _correlationLevel = value; }
        }

        /// <summary>
        /// Gets the current datetime of the logger.
        /// </summary>
        public DateTime Datetime
        {
            get { return _datetime; }
            internal set { _datetime = value; }
        }

        /// <summary>
        /// Gets the current status of the logger.
        /// </summary>
        public string Status
        {
            get { return _status; }
            internal set { _status = value; }
        }

        /// <summary>
        /// Gets the free memory available on the logger given as a percentage.
        /// </summary>
        public string FreeMemory
        {
            get { return _freeMemory; }
            internal set { _freeMemory = value; }
        }

        #endregion

        #region :: Public methods ::

        /// <summary>
        /// Outputs this logger as a string.
        /// </summary>
        /// <returns>A <see cref="String" /> that represents the current <see cref="Logger" />.</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Try to load the logger's configuration.
        /// </summary>
        public void TryLoadLoggerInfoFromDatabase(string macAddress, DiverNumber diverNumber, string serialNumber)
        {
            try
            {
                TblLoggerQuery q = _logger.Query;
                q.Where(q.LgMacAddress == macAddress);
                q.Where(q.DnNumber == (int)diverNumber);
                q.Where(q.LgSerialNumber == serialNumber);

                var dataFound = q.Load();

                // Id has a value only when the query loaded a matching record into _logger.
                // Otherwise the identifying fields are set again, so that a later SaveLogger
                // stores a record with these values. SetDataBlockToRead depends on Id, so it
                // should run after this method.
                if (!Id.HasValue || !dataFound)
                {
                    _logger.LgMacAddress = macAddress;
                    _logger.DnNumber = (int)diverNumber;
                    _logger.LgSerialNumber = serialNumber;
                }
            }
            catch (MobileException ex)
            {
                // Errors are logged and not rethrown. The caller cannot tell a failed lookup from
                // an unknown logger.
                ex.FriendlyError = "Problem retrieving data from database.";
                Logging.Instance.LogToDatabase(ex);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Sets the first datablock to read.
        /// </summary>
        public void SetDataBlockToRead()
        {
            try
            {
                if (Id.HasValue)
                {
                    TblLoggerData lastLoggerData = new TblLoggerData();
                    lastLoggerData.Query.Where(lastLoggerData.Query.LgId == _logger.LgId);
                    lastLoggerData.Query.OrderBy(lastLoggerData.Query.LdBlockNumber.Descending);
                    // Sorting by block number in descending order and taking one row leaves only
                    // the highest stored block number.
                    lastLoggerData.Query.es.Top = 1;

                    // If the logger has an Id but no stored blocks, both properties keep their
                    // current values.
                    if (lastLoggerData.Query.Load())
                    {
                        //if the last read data is complete then let's move to next block
                        //else let's re-read the last block number, so we don't loose any data
                        if (lastLoggerData.LdCompleteRead.GetValueOrDefault())
                        {
                            // Advances past a fully read block by one block size. For example, a
                            // last block at 1000 with an M40BlockSize of 256 gives a next start
                            // address of 1256.
                            DataBlockNumberStartAddress = (lastLoggerData.LdBlockNumber.GetValueOrDefault()) + MobileSettings.Instance.M40BlockSize;
                            UseExistingDataBlockNumber = false;
                        }
                        else
                        {
                            // The last block was stored as incomplete, so reading restarts at that
                            // same address. The flag below makes SaveDataBlock overwrite the
                            // stored row for this address instead of inserting a second row for
                            // it.
                            DataBlockNumberStartAddress = lastLoggerData.LdBlockNumber.GetValueOrDefault();
                            UseExistingDataBlockNumber = true;
                        }
                    }
                }
                else
                {
                    //load default M40 start address for a new logger
                    DataBlockNumberStartAddress = MobileSettings.Instance.M40MemoryStartAddress;
                    UseExistingDataBlockNumber = false;
                }
            }
            catch (MobileException ex)
            {
                ex.FriendlyError = "Unable to determine data block to read.";
                Logging.Instance.LogToDatabase(ex);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Save datablock.
        /// </summary>
        /// <param name="blockNumber">The address on the logger where the read data block is located.</param>
        /// <param name="bytes">Block of binary data to be saved.</param>
        /// <param name="completeRead">Out to indicate whether the data block is a complete read from the logger.</param>
        /// <returns>Success or failure.</returns>
        public bool SaveDataBlock(int blockNumber, byte[] bytes, out bool completeRead)
        {
            try
            {
                // The size check runs before anything is added to the buffer. A block of the wrong
                // length is therefore never stored.
                if (bytes.Length != MobileSettings.Instance.M40BlockSize)
                    throw new MobileException("The data block contains {0} bytes. Expected amount is {1} bytes as set by setting 'M40BlockSize' in the configuration file.",
                        bytes.Length, MobileSettings.Instance.M40BlockSize);

                // LgId is only assigned once SaveLogger has stored the logger record. Data rows
                // need it as their key.
                if (!_logger.LgId.HasValue)
                    throw new MobileException("Please first save logger to database before saving any datablock!");

                TblLoggerData loggerData = new TblLoggerData();
                // Only the block at the start address reuses an existing row, and only when that
                // row was found incomplete. Every other block, including later ones in the same
                // read, is inserted as a new row.
                if (UseExistingDataBlockNumber && blockNumber == DataBlockNumberStartAddress)
                {
                    loggerData.Query.Where(loggerData.Query.LgId == _logger.LgId);
                    loggerData.Query.Where(loggerData.Query.LdBlockNumber == DataBlockNumberStartAddress);
                    // The existing row must still be in the database at this point. If it was
                    // deleted after SetDataBlockToRead ran, the save fails rather than silently
                    // adding a new row.
                    if (!loggerData.Query.Load())
                        throw new MobileException("Failed to retrieve exisitng datablock from database!");
                }

                loggerData.LgId = _logger.LgId;
                loggerData.LdDateRead = DateTime.Now;
                loggerData.LdBlockNumber = blockNumber;
                loggerData.LdDataBlock = bytes;

                //block read is complete if it doesn't contain end-of-block character (terminatation character) 
                //and contains no more than 3 bytes of value 255
                completeRead = !bytes.Contains(MobileSettings.Instance.M40EndofByte) &&
                    bytes.Where(b => b == 255).Count() <= 3;

                // SetDataBlockToRead reads this stored flag on the next run. False means that
                // block is read again; true means reading moves on to the next block.
                loggerData.LdCompleteRead = completeRead;

                _loggerData.Add(loggerData);
                // Blocks are written only once the buffer holds more than DataBlockSaveInterval
                // items. With an interval of 10, the write happens when the 11th block is added.
                // Blocks still buffered after the last read stay unsaved until FlushData is
                // called.
                if (_loggerData.Count > MobileSettings.Instance.DataBlockSaveInterval)
                    FlushData();

                return true;
            }
            catch (MobileException ex)
            {
                ex.FriendlyError = "Problem saving datablock to database.";
                Logging.Instance.LogToDatabase(ex);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }
            // The out parameter must be assigned on every path. Any failure reports the block as
            // not completely read.
            completeRead = false;
            return false;
        }

        //save the collection.
        public void FlushData()
        {
            if (_loggerData != null && _loggerData.Count > 0)
            {
                Logging.Instance.WriteDebugLine("FLUSH START");
                // FlushData has no catch, so a failed Save reaches the caller and leaves the
                // buffer as it was. When called from SaveDataBlock, that failure is logged and
                // reported as false.
                _loggerData.Save();
                _loggerData.Dispose();
                // A fresh collection is needed here because the saved one has been disposed and
                // must not be added to again.
                _loggerData = new TblLoggerDataCollection();
                Logging.Instance.WriteDebugLine("FLUSH END");
            }
        }

        /// <summary>
        /// Save the logger.
        /// </summary>
        /// <returns>Success or failure.</returns>
        public bool SaveLogger()
        {
            try
            {
                _logger.Save();
                return true;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Delete all logger data for logger.
        /// </summary>
        /// <returns>Success or failure.</returns>
        public bool DeleteAllLoggerData()
        {
            try
            {
                if (!_logger.LgId.HasValue)
                {
                    // A logger without an Id has no stored data, so there is nothing to delete and
                    // this counts as success.
                    return true;
                }

                TblLoggerDataCollection coll = new TblLoggerDataCollection();
                coll.Query.Where(coll.Query.LgId == Id.GetValueOrDefault());

                if (coll.Query.Load())
                {
                    // RequiresNew runs the deletion in its own transaction. All rows for the
                    // logger are removed together or none are, whatever transaction the caller has
                    // open.
                    using (esTransactionScope transaction = new esTransactionScope(esTransactionScopeOption.RequiresNew))
                    {
                        coll.MarkAllAsDeleted();
                        coll.Save();
                        transaction.Complete();
                    }
                }

                return true;
            }
            catch (MobileException ex)
            {
                ex.FriendlyError = "Problem deleting logger data from database.";
                Logging.Instance.LogToDatabase(ex);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Retrieves the block of logger data.
        /// </summary>
        /// <returns>The block of data related to the logger.</returns>
        public TblLoggerDataCollection DataBlocks()
        {
            try
            {
                if (!_logger.LgId.HasValue)
                {
                    // Returns null when the logger has no Id, when no rows exist, or after a
                    // logged general error. Callers must check for null.
                    return null;
                }

                TblLoggerDataCollection coll = new TblLoggerDataCollection();
                coll.Query.Where(coll.Query.LgId == Id.GetValueOrDefault());

                if (coll.Query.Load())
                    return coll;
            }
            catch (MobileException ex)
            {
                ex.FriendlyError = "Problem retrieving logger data data from database.";
                Logging.Instance.LogToDatabase(ex);
                // Only MobileException is rethrown after logging. Other exceptions are logged and
                // end in a null return.
                throw;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }

            return null;
        }

        /// <summary>
        /// Sets whether this logger should be skipped during processing.
        /// </summary>
        public void SkipLogger()
        {
            this.Skip = true;
        }

        /// <summary>
        /// Resets the skipped field so that the logger will be processed.
        /// </summary>
        public void LoggerSkipped()
        { 
            // Clears the skip flag set by SkipLogger.
            this.Skip = false;
        }

        #endregion

        #region :: Private fields ::

        /// <summary>
        /// The scan channel this logger is attached to.
        /// </summary>
        private int _channel;

        #endregion
    }
}
