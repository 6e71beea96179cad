/*
 * Pairs a task name with its allocation number, which stays -1 until assigned.
 */
namespace UPLCompiler.Preprocess.Results
{
    public class TaskParameters
    {
        public string Name { get; }
        public int AllocNum { get; set; }

        public TaskParameters(string name, int allocNum = -1)
        {
            Name = name;
            AllocNum = allocNum;
        }
    }
}
