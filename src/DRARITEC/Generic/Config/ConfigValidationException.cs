/*
 * Reports a config error at a table cell, keeping the table, row, column and short text
 * separately. Message is rebuilt by ConfigValidationMessage.Format on each read, since the base
 * constructor receives no message. Row and column default to -1, which ConfigTable uses for
 * table-wide errors such as a missing header.
 */
using System;
using DRARITEC.Generic.Extensions;

namespace DRARITEC.Generic.Config
{
    public class ConfigValidationException : Exception
    {
        public ConfigValidationException(IConfigTable table, int row = -1,
            int column = -1, string message = null)
        {
            _table = table;
            _row = row;
            _column = column;
            _message = message;
        }

        public override string Message
        {
            get { return ConfigValidationMessage.Format(_table, _row, _column, _message); }
        }

        public IConfigTable Table
        {
            get { return _table; }
        }

        public int Row
        {
            get { return _row; }
        }

        public int Column
        {
            get { return _column; }
        }

        public string ShortMessage
        {
            get { return _message; }
        }

        private readonly IConfigTable _table;
        private readonly string _message;
        private readonly int _row = -1;
        private readonly int _column = -1;
    }
}
