/*
 * Checks the passwords that open the firmware and FPGA downloads and the draw administrator mode.
 * A password is accepted only when it can be verified against the verifier of its purpose; this
 * build ships no verifier, so every password is refused.
 */
namespace GeneralServices
{
    public static class PasswordChecker
    {
        public static bool IsFwValid(string password) => Verify(null, password);
        /// <summary>The password of a remote FPGA download.</summary>
        public static bool IsValid(string password) => Verify(null, password);
        public static bool IsDrawValid(string password) => Verify(null, password);

        private static bool Verify(System.Func<string, bool> verifier, string password) =>
            verifier != null && !string.IsNullOrEmpty(password) && verifier(password);
    }
}
