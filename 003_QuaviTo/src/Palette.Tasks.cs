public static partial class Palette
{
    private sealed partial class BackgroundTaskState
    {
        /// <summary>
        /// Sends the task's query to the application server; a failure is shown unless the task
        /// runs silently.
        /// </summary>
        public void Execute(object state)
        {
            try
            {
                FetchText(taskLabel, null);
            }
            catch (System.Exception ex)
            {
                if (!runSilently)
                    Logger.Log(ex.Message);
            }
        }
    }
}
