/*
 * Holds an IScheduling UI together with its name and description; all three are set once when it
 * is constructed.
 */
namespace TuningLib.PIV
{
    internal class ModeContainer
    {
        public IScheduling Ui { get; }
        public string Name { get; }
        public string Description { get; }

        public ModeContainer(IScheduling ui, string name, string description)
        {
            Ui = ui;
            Name = name;
            Description = description;
        }
    }
}
