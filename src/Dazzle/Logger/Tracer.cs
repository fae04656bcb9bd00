namespace Dazzle.Logger
{
    /// <summary>
    /// Writes trace messages through System.Diagnostics.Trace under a component's name.
    /// </summary>
    public class Tracer
    {
        public static readonly Tracer WebModules = new Tracer("WebModules");

        private readonly string _component;

        private Tracer(string component)
        {
            _component = component;
        }

        public void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine(message, _component);
        }
    }
}
