/*
 * User units: per group of parameters (positions, velocities, accelerations, forces) and per axis,
 * a units name and the number of controller counts in one user unit. CommAPI converts the values
 * of the group's parameters with them while ApplyUserUnits is set.
 */
using System.Collections.Generic;

namespace SyvaZo.Services.UserUnits
{
    public enum UUGroups
    {
        Counts = 0,
        CountsPerSec = 1,
        CountsPerSecSquare = 2,
        ForceUnits = 3,
    }

    public enum UUErrors
    {
        None,
        InvalidName,
        InvalidFactor,
        DuplicateName,
        GroupNotSupported,
        CommsError,
    }

    public class UserUnitAxis
    {
        public string Units { get; }
        /// <summary>Controller counts in one user unit.</summary>
        public double Factor { get; }

        public UserUnitAxis(string units, double factor)
        {
            Units = units;
            Factor = factor;
        }

        public double ToUserUnits(double counts) => counts / Factor;
        public double ToCounts(double userUnits) => userUnits * Factor;
    }

    public class UserUnitGroup
    {
        public UUGroups Group { get; }
        public string Name => Group.ToString();
        public IReadOnlyList<string> GroupMnemonics { get; }
        public bool HasUnits => GroupMnemonics.Count > 0;

        internal Dictionary<char, UserUnitAxis> AxesUnits { get; } = new Dictionary<char, UserUnitAxis>();

        internal UserUnitGroup(UUGroups group, IReadOnlyList<string> mnemonics)
        {
            Group = group;
            GroupMnemonics = mnemonics;
        }

        public UserUnitAxis AxisUnits(char axis) => AxesUnits.TryGetValue(char.ToUpperInvariant(axis), out var u) ? u : null;

        internal void SetAxisUnits(char axis, UserUnitAxis units) => AxesUnits[char.ToUpperInvariant(axis)] = units;
    }
}
