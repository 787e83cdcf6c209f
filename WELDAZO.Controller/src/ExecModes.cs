/*
 * Turns an ExecuteMode value into its lower-case string code through the constants below, so
 * ExecuteMode.Define3 becomes "define3" and ExecuteMode.Add becomes "add".
 */
namespace WELDAZO.Controller
{
    /// <summary>
    /// Internal, so only code in this assembly reads these codes.
    /// </summary>
    internal class ExecModes
    {
        /// <summary>
        /// Each constant is the text form of the ExecuteMode member with the same name, and the
        /// switch below relies on that one-to-one pairing.
        /// </summary>
        public const string Add = "add";
        public const string Edit = "edit";
        public const string Delete = "delete";
        public const string View = "view";
        public const string Search = "search";
        public const string List = "list";
        public const string History = "history";
        public const string Define1 = "define1";
        public const string Define2 = "define2";
        public const string Define3 = "define3";
        public const string Define4 = "define4";
        public const string Define5 = "define5";
        public const string Define6 = "define6";
        public const string Define7 = "define7";
        public const string Define8 = "define8";

        /// <summary>
        /// Matches each listed ExecuteMode member to its constant. A value with no case, such as a
        /// number cast to ExecuteMode, yields string.Empty rather than null or an exception.
        /// </summary>
        public static string GetExecModeString(ExecuteMode mode)
        {
            // Result kept for values the switch does not match.
            string _val = string.Empty;
            switch (mode)
            {
                case ExecuteMode.Add:
                    _val = Add;
                    break;
                case ExecuteMode.Edit:
                    _val = Edit;
                    break;
                case ExecuteMode.Delete:
                    _val = Delete;
                    break;
                case ExecuteMode.View:
                    _val = View;
                    break;
                case ExecuteMode.Search:
                    _val = Search;
                    break;
                case ExecuteMode.List:
                    _val = List;
                    break;
                case ExecuteMode.History:
                    _val = History;
                    break;
                case ExecuteMode.Define1:
                    _val = Define1;
                    break;
                case ExecuteMode.Define2:
                    _val = Define2;
                    break;
                case ExecuteMode.Define3:
                    _val = Define3;
                    break;
                case ExecuteMode.Define4:
                    _val = Define4;
                    break;
                case ExecuteMode.Define5:
                    _val = Define5;
                    break;
                case ExecuteMode.Define6:
                    _val = Define6;
                    break;
                case ExecuteMode.Define7:
                    _val = Define7;
                    break;
                case ExecuteMode.Define8:
                    _val = Define8;
                    break;
                default:
                    break;
            }
            return _val;
        }
    }
}
