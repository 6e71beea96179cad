/*
 * Holds a scheduling mode's name, description and UI type. Ui creates the control on first read
 * through Activator and caches it. A null type gives a null Ui.
 */
using System;

namespace TuningLib.PIV.Scheduling
{
  internal class ModeContainer
  {
    private IScheduling _Ui;

    private readonly Type _Type;

    public IScheduling Ui => _Type == null ? null : _Ui ?? (_Ui = (IScheduling)Activator.CreateInstance(_Type));
    public string Name { get; }
    public string Description { get; }


    public ModeContainer(Type type, string name, string description)
    {
      _Type = type;
      Name = name;
      Description = description;
    }
  }
}
