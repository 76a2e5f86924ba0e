/*
 * Pairs a file path with a countdown starting at 5; it is ready once Timeout reaches zero or
 * below, and Increment postpones it.
 */
namespace SyvaBex.Aclas
{
    class QueueFile
    {
        public int Timeout { get; set; }
        public string Path { get; set; }
        public QueueFile()
        {
            Timeout = 5;
            Path = "";
        }
        public bool CanProcess
        {
            get { return Timeout <= 0; }
        }
        public void Decrement()
        {
            Timeout--;

        }
        public void Increment()
        {
            Timeout++;

        }
    }
}
