/*
 * Base for config tables loaded as a grid of strings, where the first row becomes the header and
 * the rest become data rows. LoadData must run before any cell access, since the grid starts null.
 * Validate checks that required header names are present, and Process is a hook for overrides.
 * Typed getters parse one cell and turn parse or range errors into ConfigValidationException. The
 * Validate predicates, run through the Validation helpers, instead report failures through the
 * ValidationFailed event and return false.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using DRARITEC.Generic.Extensions;
using DRARITEC.Generic.Monads;


namespace DRARITEC.Generic.Config
{
	public abstract class ConfigTable : IConfigTable
	{
        /// <summary>
        /// Holds data rows only, with the header excluded, so row 0 is the first row after the
        /// header; rows may differ in length.
        /// </summary>
        protected string[][] _table = null;
        protected string[] _header = null;

        protected string[] _sourceFiles = new string[] { };

        /// <summary>
        /// Column names that must appear in the header; null skips the check.
        /// </summary>
        protected virtual string[] HeaderToValidate { get; set; }

		public int RowsCount { get; protected set; }

		public int ColumnsCount { get; protected set; }
        public string Type { get { return GetType().ToString(); } }
        public string ReadableName { get { return String.Join(", ", SourceFiles.ToArray()); } }
        /// <summary>
        /// Returns a new list, but the row arrays inside it are the table's own.
        /// </summary>
        public IEnumerable<string[]> Rows { get { return _table.ToList(); } }
        public string[] Header { get { return _header; } }
        public IEnumerable<string> SourceFiles { get { return _sourceFiles; } }

        /// <summary>
        /// Raised with the table, row, column and message for each failed Validation call; with no
        /// handler, failures show only through return values.
        /// </summary>
        public event Action<IConfigTable, int, int, string>ValidationFailed;

        public virtual void LoadData(string[][] stringTable, IEnumerable<string> sourceFiles)
        {
            // An empty grid gives an empty header and no rows; a one-row grid gives a header and
            // no rows.
            _header = stringTable.Length > 0 ? stringTable [0] : new string[0];
            _table = stringTable.Length > 1 ? stringTable.Skip(1).ToArray() : new string[0][];
            _sourceFiles = sourceFiles != null ? _sourceFiles = sourceFiles.ToArray() : new string[0];
            RowsCount = _table.Length;
            // Uses the longer of the header and the first data row: 3 header names and 5 cells in
            // row 0 give 5. Later rows are not measured.
            ColumnsCount = RowsCount > 0 ? UnityEngine.Mathf.Max(_header.Length, _table[0].Length) : _header.Length;
        }

        public virtual void LoadData(string[][] stringTable)
        {
            LoadData(stringTable, null);
        }

		/// <summary>
		/// The base check throws only on a missing header column; overrides add cell checks and
		/// decide the result.
		/// </summary>
		public virtual bool Validate()
		{
			ValidateHeader();
			return true;
		}

		/// <summary>
		/// Does nothing here; overrides supply their own work.
		/// </summary>
		public virtual void Process()
		{
		}

        /// <summary>
        /// After this, cell accessors, Rows and ToString dereference null, so the table must be
        /// loaded again before use.
        /// </summary>
        public void DropData()
        {
            _table = null;
            _header = null;
        }

		/// <summary>
		/// Bounds are checked against that row's own length, so ragged rows are handled.
		/// </summary>
		public bool CheckCell(int row, int column)
		{
			return row >= 0
			    && row < _table.Length
			    && column >= 0
			    && column < _table[row].Length;
		}
		
		/// <summary>
		/// Cells outside the table count as empty, so optional trailing columns may be missing.
		/// </summary>
		public bool CellIsEmpty(int row, int column)
		{
			return !CheckCell(row, column) || _table[row][column].IsBlank();
		}
		
		/// <summary>
		/// Row and column index _table, not the source sheet; bad text and out-of-range positions
		/// both become a ConfigValidationException carrying the cell position.
		/// </summary>
		public int GetInt(int row, int column)
		{
			try { 
				return Int32.Parse(_table[row][column]);
            }
            catch (FormatException exception)
            {
				throw new ConfigValidationException(this, row, column, "Can't parse as Integer : " + exception.Message);
            }
            catch (IndexOutOfRangeException)
            {
				throw new ConfigValidationException(this, row, column, "Out of table range");
            }
		}

		public float GetFloat(int row, int column)
		{
			try
			{
				return Parse.ToFloat(_table[row][column]);
			}
			catch (FormatException exception)
			{
				throw new ConfigValidationException(this, row, column, "Can't parse as Float : " + exception.Message);
			}
			catch (IndexOutOfRangeException)
			{
				throw new ConfigValidationException(this, row, column, "Out of table range");
			}
		}

		public string GetString(int row, int column)
		{
            try
            {
                return _table[row][column];
            }
            catch (IndexOutOfRangeException)
            {
				throw new ConfigValidationException(this, row, column, "Out of table range");
            }
		}

		public StringID GetID(int row, int column)
		{
            try
            {
				return new StringID(_table[row][column]);
            }
            catch (IndexOutOfRangeException)
            {
				throw new ConfigValidationException(this, row, column, "Out of table range");
            }
		}

        /// <summary>
        /// The cell is a day serial number with a base date shifted back two days: 2 maps to 1 Jan
        /// 1900 UTC and 3 maps to 2 Jan 1900.
        /// </summary>
        public DateTime GetDate(int row, int column)
        {
            try
            {
				var oaDate = Int32.Parse(_table [row] [column]);
                return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays(oaDate - 2);
            }
            catch (IndexOutOfRangeException)
            {
                throw new ConfigValidationException(this, row, column, "Out of table range");
            }
            catch (Exception exception)
            {
                throw new ConfigValidationException(this, row, column, "Can't parse as Date : " + exception.Message);
            }
        }

		public TimeSpan GetTimeSpan(int row, int column)
		{
			try
			{
				// A numeric cell is read as days, and its fractional parts become hours, minutes
				// and seconds. Only a FormatException falls through to TimeSpan.Parse, so text
				// like 01:30:00 is tried next.
				try
				{
					var days = Parse.ToFloat(_table[row][column]);
					var hours = 24 * days.Fpart();
					var minutes = 60 * hours.Fpart();
					var seconds = 60 * minutes.Fpart();

					return new TimeSpan((int)days, (int)hours, (int)minutes, (int)seconds);
				} catch (FormatException) {}

				return TimeSpan.Parse(_table [row] [column]);
			}
			catch (IndexOutOfRangeException)
			{
				throw new ConfigValidationException(this, row, column, "Out of table range");
			}
			catch (Exception exception)
			{
				throw new ConfigValidationException(this, row, column, "Can't parse as TimeSpan : " + exception.Message);
			}
		}

		public T GetEnum<T>(int row, int column)
		{
			try
			{
				var enumType = typeof(T);
				int enumIntValue = 0;
				// For a Flags enum, a cell like "Red | Blue" splits into names whose values are
				// ORed; otherwise the whole cell is one name. An unknown name throws
				// ArgumentException, which is reported as an enum parse error.
				foreach (var value in EnumStrings<T>(_table[row][column])) {
					enumIntValue |= (int)Enum.Parse(enumType, value);
				}
                // The combined int is boxed and unboxed as T, so T must be an enum stored as int.
                return (T)(object)enumIntValue;
			}
			catch (ArgumentException)
			{
				throw new ConfigValidationException(this, row, column, "Can't parse as enum " + typeof(T).Name);
			}
			catch (IndexOutOfRangeException)
			{
				throw new ConfigValidationException(this, row, column, "Out of table range");
			}
		}

		public Range GetRange(int row, int column)
        {
            try
            {
                return Range.Parse(GetString(row, column));
            }
            catch (FormatException exception)
            {
                throw new ConfigValidationException(this, row, column, "Can't parse as Range : " + exception.Message);
            }
            catch (IndexOutOfRangeException)
            {
                throw new ConfigValidationException(this, row, column, "Out of table range");
            }
		}

		public FloatRange GetFloatRange(int row, int column)
		{
			try
			{
				return FloatRange.Parse(GetString(row, column));
			}
			catch (FormatException exception)
			{
				throw new ConfigValidationException(this, row, column, "Can't parse as FloatRange : " + exception.Message);
			}
			catch (IndexOutOfRangeException)
			{
				throw new ConfigValidationException(this, row, column, "Out of table range");
			}
		}

        public MultiValueDictionary<string, string> GetKeyValueList(int row, int col)
        {
            try
            {
                var dict = new MultiValueDictionary<string, string>();
                // Entries are split on ',' and then on '='. Keys are trimmed and lower-cased,
                // values only trimmed, so "Hp = 10, hp=5" adds both values under key "hp". Text
                // after a second '=' is dropped.
                _table[row][col].Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
				                .Select(x => x.Split(new[] { '=' })).ForEach(x => dict.Add(x[0].Trim().ToLower(), x[1].Trim()));
                return dict;
            }
            catch (IndexOutOfRangeException)
            {
                throw new ConfigValidationException(this, row, col, "Out of table range");
            }
            catch (Exception exception)
            {
                throw new ConfigValidationException(this, row, col, "Can't parse as Name=Value, [Name=Value] ... : " + exception.Message);
            }
        }

		protected bool ValidateFilename(string value)
		{
			// Accepts a name of letters, digits, underscores, commas, spaces or hyphens plus a
			// three-letter extension: "level 1.png" passes, while "a.jpeg" and "x.y.png" fail.
			var regex = new Regex(@"^[\w,\s-]+\.[A-Za-z]{3}$");
			return regex.IsMatch(value);
		}

		protected bool ValidateString(string value)
		{
			return value.Length > 0;
		}

		/// <summary>
		/// Non-empty, with letters, digits, '-' and '_' only, so "boss_2" passes and "boss 2"
		/// fails.
		/// </summary>
		protected bool ValidateID(string value)
		{
			return value.Length > 0
				&& value.All((x) => Char.IsLetterOrDigit(x) || x == '-' || x == '_');
		}

		protected bool ValidateUniqueID(string value, HashSet<string> set)
		{
			// Adds the lower-cased ID to the set as a side effect, so "Foo" after "foo" fails as a
			// duplicate; the same set must be kept across the rows being checked.
			return ValidateID(value) && set.Add(value.ToLower());
		}

        protected bool ValidateInt(string value)
        {
            int dummyInt;
            return Int32.TryParse(value, out dummyInt);
        }

        protected bool ValidatePositiveInt(string value)
        {
            int parsedInt;
            // Zero passes here, unlike ValidatePositiveFloat, which needs a value above 0.
            return Int32.TryParse(value, out parsedInt) && parsedInt >= 0;
        }

        protected bool ValidateIntOrEmpty(string value)
        {
            int dummyInt;
            return value.IsBlank() || Int32.TryParse(value, out dummyInt);
        }

        protected bool ValidateFloat(string value)
        {            
            return Utils.Try(() => Parse.ToFloat(value));
        }

		protected bool ValidatePositiveFloat(string value)
		{            
			return ValidateFloat(value) && Parse.ToFloat(value) > 0f;
		}
			
		protected bool ValidateFloatOrEmpty(string value)
		{            
			return value.IsBlank() || Utils.Try(() => Parse.ToFloat(value));
		}

        protected bool ValidateDouble(string value)
        {
            return Utils.Try(() => Parse.ToDouble(value));
        }

        protected bool ValidateDoubleOrEmpty(string value)
        {            
            return value.IsBlank() || Utils.Try(() => Parse.ToDouble(value));
        }

        protected bool ValidateDecimal(string value)
        {
            decimal dummyDecimal;
            return Decimal.TryParse(value, out dummyDecimal);
        }

        protected bool ValidateBinaryInt(string value)
        {
            int dummyInt;
            // Only the integers 0 and 1 pass.
            return Int32.TryParse(value, out dummyInt) && (dummyInt == 0 || dummyInt == 1);
        }

		protected bool ValidateBool(string value)
		{
			bool dummyBool;
			return Boolean.TryParse(value, out dummyBool);
		}

        protected bool ValidateEnum<T>(string value)
        {
			foreach (var v in EnumStrings<T>(value)) {
				if(!Enum.IsDefined(typeof(T), v)) {
					return false;
				}
			}
			return true;
        }

		static string[] EnumStrings<T>(string str) {
			var enumType = typeof(T);
			// Text is split, on both '|' and spaces, only for a Flags enum with a '|' in it; any
			// other text stays one name, spaces included.
			if(enumType.GetCustomAttributes(typeof(FlagsAttribute), true).Any() && str.IndexOf('|') != -1) {
				return str.Split(new char[] {'|', ' '}, StringSplitOptions.RemoveEmptyEntries);
			}
			return new string[] {str};
		}

        protected bool ValidateRange(string value)
        {
            return Utils.Try(() => Range.Parse(value));
        }

		protected bool ValidateFloatRange(string value)
		{
			return Utils.Try(() => FloatRange.Parse(value));
		}

		protected bool ValidateIntArray(string value, char separator)
		{
			int dummyInt;
			var strings = value.Split(separator);
			// Split always yields at least one element, so an empty string gives one empty part
			// and fails; every part must parse.
			return strings.Length > 0
				&& strings.Select((s) => Int32.TryParse(s, out dummyInt)).Aggregate((b1, b2) => b1 && b2);
		}

		protected bool ValidateEnumFromInt<T> (string value)
		{
			foreach (var v in EnumStrings<T>(value)) {
				if (!ValidateInt (value) && !Enum.IsDefined (typeof (T), v)) {
					return false;
				}
			}
			return true;
		}

        protected bool ValidateEnumOrEmpty<T>(string value)
        {
			// Checks the whole text as one exact, case-sensitive name, so flag combinations with
			// '|' fail here.
			return String.IsNullOrEmpty(value) || Enum.IsDefined(typeof(T), value);
        }

        protected bool ValidateDate(string value)
        {
            int oaDate;
            // Accepts the same whole positive numbers that GetDate reads.
            return Int32.TryParse(value, out oaDate) && oaDate > 0;
        }

		protected bool ValidateTimeSpan(string value)
		{
			TimeSpan timeSpan;
			// Mirrors GetTimeSpan: either a number of days or a TimeSpan string.
			return (Utils.Try(() => Parse.ToFloat(value))
				|| TimeSpan.TryParse(value, out timeSpan));
		}

        public bool ValidateKeyValueList(string value)
        {
            // Each entry needs an '=' and a key that passes ValidateID. Values are not checked,
            // and an empty string passes with no entries.
            var pairs = value.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(new[] { '=' }));
            foreach (var pair in pairs)
            {
                if (pair.Length < 2) return false;
                if (!ValidateID(pair[0].Trim())) return false;
            }

            return true;
        }

        /// <summary>
        /// Out-of-range cells are reported without calling the validator. The failure text comes
        /// from the validator's method name with Validate trimmed from its start, so ValidateInt
        /// gives "Can't validate as Int".
        /// </summary>
        protected bool Validation(int row, int col, Predicate<string> validator)
        {
            if (!CheckCell(row, col))
            {
                DispatchOnValidationFailedEvent(this, row, col, "Out of table range");
                return false;
            }

            var value = _table[row][col];
            if (!validator(value))
            {
                ValidationFail(row, col,
                    "Can't validate as " + validator.Method.Name.TrimStart("Validate", StringComparison.InvariantCulture));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as above, for validators that read the cell themselves by row and column.
        /// </summary>
        protected bool Validation(int row, int col, Func<int, int, bool> validator)
        {
            if (!CheckCell(row, col))
            {
                DispatchOnValidationFailedEvent(this, row, col, "Out of table range");
                return false;
            }

            if (!validator(row, col))
            {
                ValidationFail(row, col, "Can't validate as " + validator.Method.Name.TrimStart("Validate", StringComparison.InvariantCulture));
                return false;
            }
            return true;
        }

        /// <summary>
        /// No range check here: the caller supplies the condition and the message, and row and
        /// column only label the event.
        /// </summary>
        protected bool Validation(int row, int col, Func<bool> validator, string msg)
        {            
            if (!validator())
            {
                ValidationFail(row, col, msg);
                return false;
            }
            return true;            
        }

        protected bool ValidationFail(int row, int column, string msg = null)
        {		
            DispatchOnValidationFailedEvent(this, row, column, msg);
            return false;    
        }

        protected void DispatchOnValidationFailedEvent(IConfigTable table, int row, int column, string msg = null)
        {
            if (ValidationFailed != null)
                ValidationFailed(this, row, column, msg);
        }

        /// <summary>
        /// Header cells are lower-cased, but HeaderToValidate entries are compared as written, so
        /// they must be lower case to match. A missing entry throws at once, unlike the event-based
        /// checks.
        /// </summary>
        protected void ValidateHeader()
        {
            if (HeaderToValidate == null)
            {
                return;
            }

            var lowerHeader = Header.Map(h => h.ToLower()).ToList();

			HeaderToValidate.ForEach((h, i) => {
				if (!lowerHeader.Contains(h)) {
					throw new ConfigValidationException(this, -1, -1, String.Format("Headers are not valid! Missing value {0}!" , h.ToUpper()));	
				}
			});
        }

        /// <summary>
        /// Prints data rows only, each cell followed by a space and each row by a newline.
        /// </summary>
        public override string ToString()
        {
            var str = String.Empty;
            for (int i = 0; i < _table.Length; i++)
            {
                for (int k = 0; k < _table[i].Length; k++)
                {
                    str += _table[i][k] + " ";
                }
                str += "\n";
            }
            return str;
        }

        /// <summary>
        /// Converts an upper-case column letter to an index: 'A' gives 0 and 'C' gives 2.
        /// </summary>
        protected static int CI(char alpha) // Column Index
        {
            return alpha - 65;
        }

        /// <summary>
        /// Converts a 1-based row number that counts the header as row 1 into a _table index: 2
        /// gives 0.
        /// </summary>
        protected static int RI(int row) // Row Index
        {
            return row - 2;
        }
    }
}
