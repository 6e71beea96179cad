/*
 * Builds the BIN image and MAP file of a compiled scheme with the GCC toolchain installed under
 * DiagramSettingsManager.GCCCodegenRootDir (its bin folder holds <prefix>gcc and <prefix>objcopy;
 * a linker script *.ld in the root is used when present). The C file written by PostProcessDCC
 * is compiled and linked to an ELF with a MAP, the ELF is copied to a raw BIN, and both are read
 * into the ProcessParams. The work runs off the UI thread; OnLog gets stage text and OnDone gets
 * an empty string on success or the error text, both on the caller's thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DrawControl.DiagramSettings;

namespace DrawControl.Utilities
{
    internal class CtoBIN
    {
        public Action<string> OnLog { get; set; }
        public Action<string> OnDone { get; set; }

        public void BuildBIN(ProcessParams pp)
        {
            var context = SynchronizationContext.Current;
            void Post(Action<string> action, string text)
            {
                if (action == null) return;
                if (context != null) context.Post(_ => action(text), null);
                else action(text);
            }

            Task.Run(() =>
            {
                try
                {
                    Build(pp, l => Post(OnLog, l));
                    Post(OnDone, "");
                }
                catch (Exception e)
                {
                    Post(OnDone, e.Message);
                }
            });
        }

        private static void Build(ProcessParams pp, Action<string> log)
        {
            string root = DiagramSettingsManager.GCCCodegenRootDir;
            string binDir = Path.Combine(root, "bin");
            string gcc = Directory.Exists(binDir) ? Directory.GetFiles(binDir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).EndsWith("gcc", StringComparison.OrdinalIgnoreCase)) : null;
            if (gcc == null)
                throw new Exception($"The C toolchain was not found: no gcc in {binDir}. Install the GCC toolchain there to build BIN files.");
            string prefix = Path.GetFileNameWithoutExtension(gcc);
            prefix = prefix.Substring(0, prefix.Length - "gcc".Length);
            string objcopy = Directory.GetFiles(binDir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(prefix + "objcopy", StringComparison.OrdinalIgnoreCase))
                ?? throw new Exception($"The C toolchain was not found: no {prefix}objcopy in {binDir}.");

            string cFile = pp.DCCtoC_result.CFile;
            string basePath = Path.Combine(Path.GetDirectoryName(cFile), Path.GetFileNameWithoutExtension(cFile));
            string elf = basePath + ".elf", map = basePath + ".map", bin = basePath + ".bin";
            string ld = Directory.GetFiles(root, "*.ld").FirstOrDefault();

            log("Compiling " + Path.GetFileName(cFile));
            Run(gcc, $"-O2 -nostartfiles \"{cFile}\" -o \"{elf}\" -Wl,-Map=\"{map}\"" + (ld != null ? $" -T \"{ld}\"" : ""));
            log("Creating " + Path.GetFileName(bin));
            Run(objcopy, $"-O binary \"{elf}\" \"{bin}\"");

            pp.ProcessBIN_File(bin);
            pp.ProcessMAP_File(map);
        }

        private static void Run(string exe, string args)
        {
            var psi = new ProcessStartInfo(exe, args) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true, RedirectStandardOutput = true };
            using var p = Process.Start(psi);
            var stdout = p.StandardOutput.ReadToEndAsync();
            string stderr = p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new Exception($"{Path.GetFileName(exe)} failed ({p.ExitCode}):\n{stderr}{stdout.Result}");
        }
    }
}
