namespace Modbus.Garlavia.FS950.IO9000Settings
{
    using Garlavia.FS950.Enumerations;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Represents the IO9000 settings that come from original FS950 IO9000 Settings file.  
    /// NOTE  The Version property is added to indicate the IO9000 settings file version.  The 
    /// public and private methods that end with Version# are called based on this value. 
    /// </summary>
    public class IO9000Settings : IIO9000Settings
    {
        #region Class variables

        byte _version;
		ushort? _bodyCrc;
		ushort? _headerCrc;
        DateTime _manufacturingTime;
        IO9000ModelType _modelType;
        string _serialNumber;
        ushort _inputACountsAdc4mA;
        ushort _inputACountsAdc20mA;
        ushort _inputBCountsAdc4mA;
        ushort _inputBCountsAdc20mA;
        ushort _outputACountsDac4mA;
        ushort _outputACountsDac20mA;
        ushort _outputBCountsDac4mA;
        ushort _outputBCountsDac20mA;
        ushort _outputCCountsDac4mA;
        ushort _outputCCountsDac20mA;

        #endregion

        #region Constructors

        /// <summary>
        /// IO9000Settings Constructor.
        /// </summary>
        public IO9000Settings()
        {
            Clear(false);
        }

        #endregion

        #region Public methods

		/// <summary> Data changed event </summary>
		public event EventHandler<DataChangedEventArgs> OnDataChanged;

		/// <summary> Do data changed </summary>
		protected virtual void DoDataChanged(string dataName)
		{
			if (OnDataChanged != null)
			{
				OnDataChanged(this, new DataChangedEventArgs(dataName));
			}
		}

        /// <summary>
        /// Clears the IO9000Settings instance, resetting all member variables to their default values.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Loads the instance from file.
        /// </summary>
        /// <param name="fileName">The file to open.</param>
        /// <exception cref="InvalidOperationException">Exception thrown if errors are encountered.</exception>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(fileStream);
                }
            }
            catch (Exception e)
            {
                // Open and read failures, including a missing file, are reported as
                // InvalidOperationException with the file name, keeping the cause as the inner
                // exception.
                throw new InvalidOperationException(
                    string.Format("Error loading IO9000 settings from file: '{0}'.", fileName), e);
            }
        }

        /// <summary>
        /// Loads the instance from the specified stream.
        /// </summary>
        /// <param name="stream">The stream from which to load instance data.</param>
        /// <exception cref="InvalidOperationException">Exception thrown if errors are encountered.</exception>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Clear(false) resets the fields without raising OnDataChanged. A single
                // notification with an empty name is raised only after a successful load.
                Clear(false);
                //Get the original stream position. This will be where the header begins.
                long headerPosition = stream.Position;
                int version;

                try
                {
                    //We skip ahead from the file number (1 byte) manufacturer ID (2 bytes) and filler (2 bytes)
                    //to get to the version #.
                    //Now get the version byte.
                    if (stream.Seek(5, SeekOrigin.Current) != headerPosition + 5)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                    version = stream.ReadByte();

                    if (stream.Seek(headerPosition, SeekOrigin.Begin) != headerPosition)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }

                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("Could not read the IO9000 settings version.", e);
                }

                //Get the settings according to their version.
                if (version == Version1)
                {
                    LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("IO9000 settings version '{0}' is not supported.",
                                                                      version));
                }

                // The empty name signals that every setting may have changed.
                DoDataChanged("");
            }
            catch (Exception e)
            {
                // An InvalidOperationException is rethrown unchanged so its specific message
                // survives. Any other exception is wrapped, so callers only ever see
                // InvalidOperationException.
                if ((e is InvalidOperationException))
                {
                    throw;
                }
                throw new InvalidOperationException("Could not load data from stream.", e);
            }
        }

        /// <summary>
        /// Saves the instance to file.
        /// </summary>
        /// <param name="fileName">The file to save to.</param>
        /// <exception cref="InvalidOperationException">Exception thrown if errors are encountered.</exception>
        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, CurrentVersion);
        }

        /// <summary>
        /// Save the instance to the specified stream in the current file format version.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        /// <exception cref="InvalidOperationException">Exception thrown if errors are encountered.</exception>
        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Saves the instance to the specified file in the specific file format version.
        /// </summary>
        /// <param name="fileName">The file to save to.</param>
        /// <param name="version">The file format version.</param>
        /// <exception cref="InvalidOperationException">Exception thrown if errors are encountered.</exception>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // The settings are encoded in memory first, so an encoding failure leaves an
                // existing file untouched. FileMode.Create then truncates it before writing.
                using (var memoryStream = new MemoryStream())
                {
                    SaveToStream(memoryStream, version);
                    using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        memoryStream.WriteTo(fileStream);
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("Error saving the IO9000 settings to file: '{0}'.", fileName), e);
            }
        }

        /// <summary>
        /// Saves the instance to the specified stream in the specific file format version.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        /// <param name="version">The file format version.</param>
        /// <exception cref="InvalidOperationException">Exception thrown if errors are encountered.</exception>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                if (version == Version1)
                {
                    SaveToStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format("IO9000 settings version '{0}' not supported.", version));
                }
            }
            catch (Exception e)
            {
                if ((e is InvalidOperationException))
                {
                    throw;
                }
                throw new InvalidOperationException("Error saving the IO9000 settings to stream.", e);
            }
        }
        
        #endregion

		#region Accessors

		/// <summary> Get the file version </summary>
		public byte CurrentVersion { get { return Version1; } }

		/// <summary> Get the file number </summary>
		public byte FileNumber { get; private set; }

		/// <summary> Get the manufacturer id </summary>
		public ManufacturerIdType ManufacturerId { get; private set; }

		/// <summary> Get the version </summary>
		public byte Version 
		{ 
			get
			{
				return _version;
			}
			set
			{
				_version = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				// Changing Version invalidates the body CRC, even though the version byte lies in
				// the header.
				DoDataChanged("Version");
			}
		}

		/// <summary> Get the body CRC </summary>
        public ushort BodyCrc
		{
			get
			{
				// A null CRC means a setting changed since the last load or save. It is recomputed
				// by serialising to a throwaway MemoryStream. It is set to 0 first, and left at 0
				// if saving fails, for example on a bad serial number, so the getter never throws.
				if (_bodyCrc == null)
				{
					_bodyCrc = 0;
					//the body CRC (and header CRC) are new in the version 1 file format
					//finalizing the file will calculate the CRC values (if the version is version 1-or greater)
					try
					{
						FinalizeFile();
					}
					catch
					{
						_bodyCrc = 0;
						_headerCrc = 0;
					}
				}

				return _bodyCrc.Value;
			}
		}

		/// <summary> Get the header CRC </summary>
        public ushort HeaderCrc
		{
			get
			{
				// Setters clear only _bodyCrc, but the header CRC covers it, so this getter also
				// recomputes while _bodyCrc is null. One save sets both values.
				if (_headerCrc == null || _bodyCrc == null)
				{
					_headerCrc = 0;
					//the body CRC (and header CRC) are new in the version 1 file format
					//finalizing the file will calculate the CRC values (if the version is version 1-or greater)
					try
					{
						FinalizeFile();
					}
					catch
					{
						_headerCrc = 0;
					}
				}

				return _headerCrc.Value;
			}
		}

		/// <summary> Get or set the manufacturign time </summary>
		public DateTime ManufacturingTime 
		{ 
			get
			{
				return _manufacturingTime;
			}
			set
			{
				_manufacturingTime = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("ManufacturingTime");
			}
		}

		/// <summary> Get the model type </summary>
		public IO9000ModelType ModelType 
		{ 
			get
			{
				return _modelType;
			}
			set
			{
				_modelType = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("ModelType");
			}
		}

		/// <summary> Get or set the serial number </summary>
		public string SerialNumber 
		{ 
			get
			{
				return _serialNumber;
			}
			set
			{
				_serialNumber = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("SerialNumber");
			}
		}

		/// <summary> Get or set the input A counts ADC 4mA </summary>
        public ushort InputACountsAdc4mA
		{
			get
			{
				return _inputACountsAdc4mA;
			}
			set
			{
				_inputACountsAdc4mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("InputACountsAdc4mA");
			}
		}

		/// <summary> Get or set the input A counts ADC 20mA </summary>
        public ushort InputACountsAdc20mA
		{
			get
			{
				return _inputACountsAdc20mA;
			}
			set
			{
				_inputACountsAdc20mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("InputACountsAdc20mA");
			}
		}

		/// <summary> Get or set the input B counts ADC 4mA </summary>
        public ushort InputBCountsAdc4mA
		{
			get
			{
				return _inputBCountsAdc4mA;
			}
			set
			{
				_inputBCountsAdc4mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("InputBCountsAdc4mA");
			}
		}

		/// <summary> Get or set the input B counts ADC 20mA </summary>
        public ushort InputBCountsAdc20mA
		{
			get
			{
				return _inputBCountsAdc20mA;
			}
			set
			{
				_inputBCountsAdc20mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("InputBCountsAdc20mA");
			}
		}

		/// <summary> Get or set the output A counts DAC 4mA </summary>
        public ushort OutputACountsDac4mA
		{
			get
			{
				return _outputACountsDac4mA;
			}
			set
			{
				_outputACountsDac4mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("OutputACountsDac4mA");
			}
		}

		/// <summary> Get or set the output A counts DAC 20mA </summary>
        public ushort OutputACountsDac20mA
		{
			get
			{
				return _outputACountsDac20mA;
			}
			set
			{
				_outputACountsDac20mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("OutputACountsDac20mA");
			}
		}

		/// <summary> Get or set the output B counts DAC 4mA </summary>
        public ushort OutputBCountsDac4mA
		{
			get
			{
				return _outputBCountsDac4mA;
			}
			set
			{
				_outputBCountsDac4mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("OutputBCountsDac4mA");
			}
		}

		/// <summary> Get or set the output B counts DAC 20mA </summary>
        public ushort OutputBCountsDac20mA
		{
			get
			{
				return _outputBCountsDac20mA;
			}
			set
			{
				_outputBCountsDac20mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("OutputBCountsDac20mA");
			}
		}

		/// <summary> Get or set the output C counts DAC 4mA </summary>
        public ushort OutputCCountsDac4mA
		{
			get
			{
				return _outputCCountsDac4mA;
			}
			set
			{
				_outputCCountsDac4mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("OutputCCountsDac4mA");
			}
		}

		/// <summary> Get or set the output C counts DAC 20mA </summary>
        public ushort OutputCCountsDac20mA
		{
			get
			{
				return _outputCCountsDac20mA;
			}
			set
			{
				_outputCCountsDac20mA = value;
				//need to alter body CRC whenever a setting is changed (see comment to this property)
				_bodyCrc = null;
				DoDataChanged("OutputCCountsDac20mA");
			}
		}

		#endregion

        #region Private methods

        /// <summary>
        /// Clears the instance, resetting all member variables to their default values.
        /// </summary>
		/// <param name="callDataChangedEvent">True of we should fire the data changed event</param>
        private void Clear(bool callDataChangedEvent)
        {
            // The constructor leaves FileNumber at 25, while saving always writes 38 and loading
            // accepts only 38.
            FileNumber = 25;
            ManufacturerId = ManufacturerIdType.Garlavia;
            _version = CurrentVersion;
			_manufacturingTime = Y2KTime.Y2K;
            _modelType = IO9000ModelType.IO9004;
            _serialNumber = string.Empty;
            // These go through the property setters, so each raises OnDataChanged and nulls
            // _bodyCrc even when callDataChangedEvent is false. The fields above are assigned
            // directly and raise nothing.
            InputACountsAdc4mA = 0;
            InputACountsAdc20mA = 0;
            InputBCountsAdc4mA = 0;
            InputBCountsAdc20mA = 0;
            OutputACountsDac4mA = 0;
            OutputACountsDac20mA = 0;
            OutputBCountsDac4mA = 0;
            OutputBCountsDac20mA = 0;
            OutputCCountsDac4mA = 0;
            OutputCCountsDac20mA = 0;
        }

        /// <summary>
        /// Calculate all of the CRC values (it finalizes the settings).  This method is called
        /// from the BodyCrc and HeaderCrc public properties when the CRCs are not yet known, so
        /// that they are calculated by saving the settings to a temporary stream.
        /// </summary>
        private void FinalizeFile()
        {
            using (var stream = new MemoryStream())
            {
                // Saving with the Version property means an unsupported version throws here. The
                // CRC getters catch that and report 0.
                SaveToStream(stream, Version);
            }
        }

        #endregion
        
        #region Version specific input and output methods

        //This section contains only methods that are version specific.  The public
        //method calls these based on the Version byte of the input data.

		#region Version 1 Data Definition

		private const byte Version1 = 1;
		/// <summary>
		/// The header is 14 bytes: file number (1), manufacturer ID (2), filler (2), version (1),
		/// body size (4), body CRC (2) and header CRC (2). 14 + 31 = 45 bytes in total.
		/// </summary>
		private const int Version1HeaderSize = 14;
		/// <summary>
		/// The body is 31 bytes: time (4), model (1), serial (6) and ten 2-byte counts (20).
		/// </summary>
		private const int Version1BodySize = 31;

		#endregion

        /// <summary>
        /// Load data from stream version 1.
		/// NOTE  This is our original format that we called the Calibration Param file and treated 
		/// as a configuration file.  Adding the version allows us to treat this file like the other 
		/// settings files.  
        /// </summary>
        private void LoadFromStreamVersion1(Stream stream)
        {
            //Create the buffer to read the 45 bytes (Version1HeaderSize + Version1BodySize)
            byte[] inputBuffer = new byte[45];

            // Read's return count is not checked. On a short stream the remaining buffer bytes
            // stay zero, and the CRC and field checks below have to catch it.
            stream.Read(inputBuffer, 0, 45);

            //Check the header crc.
            _headerCrc = BitConverter.ToUInt16(inputBuffer, 12);
            ushort calculatedHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(inputBuffer, 0, 12));

            // Comparing a ushort? with a ushort lifts the comparison, and _headerCrc is set just
            // above, so this is a plain value comparison. The calculated value is byte-reversed
            // before the compare, which matches how SaveToStreamVersion1 reverses before inserting.
            if (_headerCrc != calculatedHeaderCrc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            //Now check the body crc.
            _bodyCrc = BitConverter.ToUInt16(inputBuffer, 10);
            // The body CRC covers bytes 14 to 44, which is the whole body after the header.
            ushort calculatedBodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(inputBuffer, Version1HeaderSize, Version1BodySize));

            if (_bodyCrc != calculatedBodyCrc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            //File number.
            FileNumber = inputBuffer[0];

            // Only file number 38 is accepted, which is what SaveToStreamVersion1 writes, so a
            // file written by this class loads back, but an instance left at the constructor's 25
            // does not match until it has been saved once.
            if (FileNumber != 38)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            //Manufacturer ID
            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(inputBuffer, 1);

            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            //Version.
            _version = inputBuffer[5];

            if (_version != Version1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            //Body size.
            UInt32 bodySize = BitConverter.ToUInt32(inputBuffer, 6);

            if (bodySize != Version1BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }

            //Manufacturing time.
            _manufacturingTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(inputBuffer, Version1HeaderSize));

            //Model Type
            _modelType = (IO9000ModelType)inputBuffer[Version1HeaderSize + 4];

            //Serial Number
            StringBuilder tempSerialNumber = new StringBuilder();

            // The serial number is stored as 6 bytes with the last byte read first, so body bytes
            // 10 down to 5 become 12 hex characters. For example, body bytes 5 to 10 holding 01 02
            // 03 04 05 06 give "060504030201".
            for (int i = 5; i >= 0; i--)
            {
                tempSerialNumber.Append(inputBuffer[Version1HeaderSize + 5 + i].ToString("X2"));
            }

            _serialNumber = tempSerialNumber.ToString();

			//ADC/DAC Settings
			_inputACountsAdc4mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 11);
			// The counts are consecutive 2-byte fields starting at body offset 11, in the order
			// input A, input B, output A, B, C, each as the 4mA value then the 20mA value. Body
			// offset 29 plus 2 ends exactly at 31.
			_inputACountsAdc20mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 13);
			_inputBCountsAdc4mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 15);
			_inputBCountsAdc20mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 17);

			_outputACountsDac4mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 19);
			_outputACountsDac20mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 21);
			_outputBCountsDac4mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 23);
			_outputBCountsDac20mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 25);
            _outputCCountsDac4mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 27);
            _outputCCountsDac20mA = BitConverter.ToUInt16(inputBuffer, Version1HeaderSize + 29);
        }

        /// <summary>
        /// Save data to stream version 1.
		/// NOTE  This is our original format that we called the Calibration Param file and treated 
		/// as a configuration file.  Adding the version allows us to treat this file like the other 
		/// settings files.  
        /// </summary>
        private void SaveToStreamVersion1(Stream stream)
        {
            //Create the buffer to write the 45 bytes (Version1HeaderSize + Version1BodySize)
            byte[] outputBuffer = new byte[45];

            // Saving overwrites FileNumber, ManufacturerId and _version on this instance. A
            // FinalizeFile run from a CRC getter therefore also changes these values, without
            // raising OnDataChanged.
            FileNumber = 38;
            ManufacturerId = ManufacturerIdType.Garlavia;
            _version = Version1;

            //File number.
            outputBuffer[0] = FileNumber;

            //Manufacturer ID.
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, outputBuffer, 1, 2);

            //Filler.
            Array.Copy(BitConverter.GetBytes((ushort)0xFFFF), 0, outputBuffer, 3, 2);

            //Version
            outputBuffer[5] = _version;

            //Body size.
            Array.Copy(BitConverter.GetBytes((UInt32)Version1BodySize), 0, outputBuffer, 6, 4);

            //Manufacturing time.
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_manufacturingTime)), 0, outputBuffer, Version1HeaderSize, 4);

            //Model Type
            outputBuffer[Version1HeaderSize + 4] = (byte)_modelType;

            //Serial Number
            for (int i = 5; i >= 0; i--)
            {
                string tempBuffer;

                //Make sure we don't overrun the serial number string.
                try
                {
                    // Each pair of characters comes from the string start while i walks down, so
                    // characters 0 and 1 go to body byte 10 and characters 10 and 11 go to byte 5.
                    // This mirrors the load loop. A string shorter than 12 characters leaves the
                    // missing bytes at 0.
                    tempBuffer = string.Format("{0}", _serialNumber.Substring((5 - i) * 2, 2));
                }
                catch
                {
                    tempBuffer = "0";
                }

                //Now put the 2-byte serial number (well, sort of 2 bytes) into the body.
                outputBuffer[Version1HeaderSize + 5 + i] = Byte.Parse(tempBuffer, NumberStyles.HexNumber);
            }

			//ADC/DAC Settings
			Array.Copy(BitConverter.GetBytes(_inputACountsAdc4mA), 0, outputBuffer, Version1HeaderSize + 11, 2);
			Array.Copy(BitConverter.GetBytes(_inputACountsAdc20mA), 0, outputBuffer, Version1HeaderSize + 13, 2);
			Array.Copy(BitConverter.GetBytes(_inputBCountsAdc4mA), 0, outputBuffer, Version1HeaderSize + 15, 2);
			Array.Copy(BitConverter.GetBytes(_inputBCountsAdc20mA), 0, outputBuffer, Version1HeaderSize + 17, 2);

			Array.Copy(BitConverter.GetBytes(_outputACountsDac4mA), 0, outputBuffer, Version1HeaderSize + 19, 2);
			Array.Copy(BitConverter.GetBytes(_outputACountsDac20mA), 0, outputBuffer, Version1HeaderSize + 21, 2);
			Array.Copy(BitConverter.GetBytes(_outputBCountsDac4mA), 0, outputBuffer, Version1HeaderSize + 23, 2);
			Array.Copy(BitConverter.GetBytes(_outputBCountsDac20mA), 0, outputBuffer, Version1HeaderSize + 25, 2);
            Array.Copy(BitConverter.GetBytes(_outputCCountsDac4mA), 0, outputBuffer, Version1HeaderSize + 27, 2);
            Array.Copy(BitConverter.GetBytes(_outputCCountsDac20mA), 0, outputBuffer, Version1HeaderSize + 29, 2);

            //Calculate the body CRC.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(outputBuffer, Version1HeaderSize, Version1BodySize));

            //Insert the body CRC into the output buffer.
            Array.Copy(BitConverter.GetBytes((UInt16)_bodyCrc), 0, outputBuffer, Version1HeaderSize - 4, 2);

            //Calculate the header CRC.
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(outputBuffer, 0, 12));

            //Insert the header CRC into the output buffer.
			Array.Copy(BitConverter.GetBytes((UInt16)_headerCrc), 0, outputBuffer, Version1HeaderSize - 2, 2);

            //Write out the entire file.
            stream.Write(outputBuffer, 0, 45);

            //Write a final file byte.
            stream.WriteByte(0);
        }

        #endregion
    }
}
