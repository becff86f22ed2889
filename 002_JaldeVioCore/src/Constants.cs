namespace JaldeVio.Core
{
    public static class Constants
    {
        public const string Application = "Application";

        public const string AlriVanSeqApiKey = "<SEQ_API_KEY>";

        /// <summary>
        /// The development endpoint is used only when the machine-level variable equals "1"; any
        /// other value selects the other server.
        /// </summary>
        public static string SeqUrl => System.Environment.GetEnvironmentVariable("AlriVanSeqDevelopment", System.EnvironmentVariableTarget.Machine) == "1" ? "http://seq-dev.example:5341/" : "http://203.0.113.10:5341/";
    }
}
