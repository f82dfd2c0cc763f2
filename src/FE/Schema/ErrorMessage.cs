/*
 * Error body of a failed response; only its error text is logged.
 */
namespace FE.Schema
{
    public class ErrorMessage
    {
        public string error { get; set; }
    }
}
