namespace JaldeVio.Core
{
    public static class Constants
    {
        public const string Application = "Application";

        public const string AlriVanSeqApiKey = "<SEQ_API_KEY>";

        /// <summary>
        /// The development endpoint is used only when the machine-level variable equals "1"; any
        /// other value selects the server that the SeqUrl setting names.
        /// </summary>
        public static string SeqUrl => System.Environment.GetEnvironmentVariable("AlriVanSeqDevelopment", System.EnvironmentVariableTarget.Machine) == "1" ? "http://seq-dev.example:5341/" : AppSettings.Configuration["SeqUrl"];
    }
}
