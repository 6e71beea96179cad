/*
 * Process-wide source of block IDs. It holds a fixed list of twelve SchemeIDManager objects
 * addressed by index or by axis name, and it hands out dummy-block IDs from a shared counter.
 * BackupState and RestoreState snapshot and bring back the scheme managers, and every capacity
 * warning from a scheme manager is forwarded to BlocksCapacityWarning.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using SyvaZo.Services;

namespace DrawControl;

public class IDManager
{
    #region Events

    public Action<DCInfoRegion.LogItem> BlocksCapacityWarning { get; set; }

    #endregion

    #region Private Fields

    private List<SchemeIDManager> _BackupSchemeIDManager;

    #endregion

    #region Singleton

    public static IDManager Instance => _Lazy.Value;

    private static readonly Lazy<IDManager>
        _Lazy = new Lazy<IDManager>(() => new IDManager());

    // Private constructor to prevent external instantiation
    private IDManager()
    {
        // Instance field initializers run before this body, so _SchemesIDManager already exists
        // here.
        for (int i = 0; i < 12; i++)
        {
            _SchemesIDManager.Add(new SchemeIDManager());
        }

        SubscribeToSchemeIDManagerEvents();
    }

    private void SubscribeToSchemeIDManagerEvents()
    {
        foreach (var sm in _SchemesIDManager)
        {
            // Forwards through the property on each call, so a handler assigned later still
            // receives warnings.
            sm.BlocksCapacityWarning += (w) =>
            {
                BlocksCapacityWarning?.Invoke(w);
            };
        }
    }

    #endregion

    #region IDGeneration

    public int GetIDForDummyBlock()
    {
        // Post-increment: the first call returns 100000, the next 100001. Reset leaves this static
        // counter untouched.
        return _DummyBlocksIDCounter++;
    }

    public SchemeIDManager GetSchemeIDManager(int schemeIdx)
    {
        return _SchemesIDManager[schemeIdx];
    }

    public SchemeIDManager GetSchemeIDManager(string schemeAxis)
    {
        // Converts the axis name to its index. An index outside 0..11 throws from the list
        // indexer.
        return GetSchemeIDManager(SyvaZoAxisHelper.ToAxisIdx(schemeAxis));
    }

    #endregion

    #region State Backup and Restore

    /// <summary>
    /// Captures a snapshot of the current IDManager state.
    /// </summary>
    public void BackupState()
    {
        _BackupSchemeIDManager = new List<SchemeIDManager>();
        for (int i = 0; i < 12; i++)
        {
            // A new SchemeIDManager is built from each live one through its copy constructor.
            _BackupSchemeIDManager.Add(new SchemeIDManager(_SchemesIDManager[i]));
        }
    }

    /// <summary>
    /// Resets every scheme ID manager.
    /// </summary>
    public void Reset()
    {
        _SchemesIDManager.ForEach(schemeIDManager =>
        {
            schemeIDManager.Reset();
        });
    }

    /// <summary>
    /// Restores the IDManager from a snapshot.
    /// </summary>
    public void RestoreState()
    {
        if (_BackupSchemeIDManager == null)
            return;

        for (int i = 0; i < 12; i++)
        {
            _SchemesIDManager[i] = new SchemeIDManager(_BackupSchemeIDManager[i]);
        }

        // The restored managers are new objects, so they are subscribed again to keep forwarding
        // warnings.
        SubscribeToSchemeIDManagerEvents();
        
        // A second RestoreState without a new BackupState does nothing.
        _BackupSchemeIDManager = null; // Clear backup after restoring.
    }

    #endregion

    #region Local Variables

    private static int _DummyBlocksIDCounter = 100000;
    private readonly List<SchemeIDManager> _SchemesIDManager = new List<SchemeIDManager>();

    #endregion
}
