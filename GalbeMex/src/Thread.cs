namespace GalbeMex
{
    /// <summary>
    /// Runs OnRun on its own thread; Stop raises stopSignal for OnRun to end at its next check.
    /// </summary>
    public abstract class Thread
    {
        private System.Threading.Thread thread;
        protected volatile bool stopSignal;

        public void Start()
        {
            thread = new System.Threading.Thread(OnRun);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            stopSignal = true;
        }

        protected abstract void OnRun();
    }
}
