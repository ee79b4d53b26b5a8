using System.Text;

namespace FluxCore
{
    public static class FluxUtils
    {
        /// <summary>
        /// The parts joined into one string (nulls left out).
        /// </summary>
        public static string stringArrayToString(params object[] parts)
        {
            var builder = new StringBuilder();
            foreach (var part in parts)
            {
                builder.Append(part);
            }

            return builder.ToString();
        }
    }
}
