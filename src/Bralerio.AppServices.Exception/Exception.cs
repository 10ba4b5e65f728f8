namespace Bralerio.AppServices.Exception
{
    //The application's exception, wrapping the system exception it was raised for
    public class Exception : System.Exception
    {
        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
