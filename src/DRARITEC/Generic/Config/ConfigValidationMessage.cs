/*
 * The text of a config validation failure: which table, and where in it.
 */
namespace DRARITEC.Generic.Config {
    public static class ConfigValidationMessage {
        public static string Format(IConfigTable table, int row, int column, string message) {
            var where = table != null ? table.ReadableName : "config";
            if (row >= 0) where += " row " + (row + 1);
            if (column >= 0) where += " column " + (column + 1);
            return where + ": " + (message ?? "invalid value");
        }
    }
}
