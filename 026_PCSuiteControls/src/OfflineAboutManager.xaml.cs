/*
 * Drives two linked combo boxes for offline work: products come from ProductsContainer, and each
 * product's versions are the subfolder names under AppDataDir joined with the product ID. Choosing
 * a product rebuilds the version list and selects its last entry, and that loads the version's
 * ControllerMessagesList.xml into OfflineMessagesContainer. Results go to OfflineAboutEvent as a
 * success flag and a text. The last product and version are saved in settings so InitProductsList
 * can restore them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyvaZo.Services;
using GeneralServices;
using System.Windows.Controls;
using System.Windows.Threading;
using PCSuiteControls;

namespace PCSuiteControls
{
    /// <summary>
    /// Interaction logic for OfflineAboutManager.xaml
    /// </summary>
    public partial class OfflineAboutManager : UserControl
    {
        public const string OfflineStr = "Off-line mode. It's highly recommended to connect,\nto ensure controller compatibility and proper compilation";
        /// <summary>
        /// Gets false with an error text on each failure and true once a version's messages have
        /// loaded; it may be null, so every call is guarded.
        /// </summary>
        public Action<bool, string> OfflineAboutEvent { get; set; }
        public ControllerMessagesContainer OfflineMessagesContainer { get; } = new ControllerMessagesContainer();
        /// <summary>
        /// Set while the version list is rebuilt, so that clearing and refilling it does not load a
        /// file.
        /// </summary>
        private bool _IgnoreVersionSelectionChange = false;


        public OfflineAboutManager()
        {
            InitializeComponent();
        }

        public void InitProductsList()
        {
            // Clearing can raise SelectionChanged with an empty list, and the item-count check in
            // that handler ignores it.
            CBOX_ProductsList.Items.Clear();
            List<string> ProdList = ProductsContainer.Instance.GetSortedProductNames();

            foreach (var prod in ProdList)
            {
                CBOX_ProductsList.Items.Add(prod);
            }
            if (CBOX_ProductsList.Items.Count == 0)
            {
                OfflineAboutEvent?.Invoke(false, "Invalid ProductsContainer list");
                return;
            }
            string LastSelectedProduct = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("OfflineAbout_LastProduct", "");
            if (!string.IsNullOrEmpty(LastSelectedProduct) && CBOX_ProductsList.Items.Contains(LastSelectedProduct))
            {
                string LastSelectedVersion = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("OfflineAbout_LastVersion", "");
                // Setting the product runs its SelectionChanged handler at once, which fills the
                // versions and selects the last one. Only after that can the saved version be
                // found and selected, which loads that version instead.
                CBOX_ProductsList.SelectedItem = LastSelectedProduct;
                if (!string.IsNullOrEmpty(LastSelectedVersion) && CBOX_VersionsForProductList.Items.Contains(LastSelectedVersion))
                {
                    CBOX_VersionsForProductList.SelectedItem = LastSelectedVersion;
                }
            }
            else
            {
                CBOX_ProductsList.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// The form other callers use; their flag changes nothing here, since every caller gets the
        /// same list and the same restored selection.
        /// </summary>
        public void InitProductsList(bool _) => InitProductsList();

        /// <summary>
        /// The selected product's name (null when none), read through the dispatcher like
        /// GetFwVersion.
        /// </summary>
        public string GetProductName()
        {
            string name = null;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => name = CBOX_ProductsList.SelectedItem as string));
            return name;
        }

        /// <summary>
        /// Reads the selection through the dispatcher, so callers on other threads can use it; it
        /// returns null when no version is selected.
        /// </summary>
        public string GetFwVersion()
        {
            string ver = "";

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>            
            {
                ver = CBOX_VersionsForProductList.SelectedItem as string;
            }));
            
            return ver;
        }

        private void CBOX_ProductsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CBOX_ProductsList.Items.Count == 0) return;

            _IgnoreVersionSelectionChange = true;
            string ErrStr = InitVersionsForSelectedProduct();
            _IgnoreVersionSelectionChange = false;

            if (!string.IsNullOrEmpty(ErrStr))
            {
                OfflineAboutEvent?.Invoke(false, ErrStr);
                return;
            }

            // The product is saved only when its versions were found, because the error path
            // returns before this line.
            SettingsHandler.Instance.SetSettingsData("OfflineAbout_LastProduct", CBOX_ProductsList.SelectedItem as string);
            // The list is not empty here, so the index is at least zero, and the selection change
            // loads that version.
            CBOX_VersionsForProductList.SelectedIndex = CBOX_VersionsForProductList.Items.Count - 1;
        }

        private string InitVersionsForSelectedProduct()
        {
            CBOX_VersionsForProductList.Items.Clear();
            string FullFileName;
            string SelectedProduct = (string)CBOX_ProductsList.SelectedItem;

            string OfflineBaseDir = SettingsHandler.Instance.AppDataDir;
            int ProdID = ProductsContainer.Instance.GetIDByName(SelectedProduct);

            // The ID is appended with no separator, so ID 7 gives AppDataDir followed by "7".
            FullFileName = OfflineBaseDir + ProdID.ToString();

            if (!Directory.Exists(FullFileName))
            {
                return "No offline " + SelectedProduct + " data found.\n(Offline data becomes available after first connection to a controller)";
            }

            string[] VersionDirs = Directory.GetDirectories(FullFileName);

            foreach (var dir in VersionDirs)
            {
                CBOX_VersionsForProductList.Items.Add(Path.GetFileName(dir));
            }
            if (CBOX_VersionsForProductList.Items.Count == 0)
            {
                return "No offline " + SelectedProduct + " versions found.\n(Offline data becomes available after first connection to a controller)";
            }
            return "";
        }

        private void CBOX_VersionsForProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreVersionSelectionChange) return;

            int ProdID = ProductsContainer.Instance.GetIDByName((string)CBOX_ProductsList.SelectedItem);
            // Builds on the product path from InitVersionsForSelectedProduct, so version folder v2
            // of ID 7 gives AppDataDir + "7\v2\ControllerMessagesList.xml".
            string FullFileName = SettingsHandler.Instance.AppDataDir + ProdID + @"\" + (string)CBOX_VersionsForProductList.SelectedItem + @"\" + @"ControllerMessagesList" + ".xml";

            string ErrStr = OfflineMessagesContainer.InitContainerFromFile(FullFileName);
            if (!string.IsNullOrEmpty(ErrStr))
            {
                ErrStr = "Failed reading the About file:\n" + ErrStr;
                ModalDialogHandler.Instance.Show("Offline 'About' Manager", ErrStr, EDialogTheme.ERROR);
                OfflineAboutEvent?.Invoke(false, ErrStr);
                return;
            }
            OfflineAboutEvent?.Invoke(true, "Happy-Joy!");

            // Saved only after a successful load, so a version that failed to read is not restored
            // next time.
            SettingsHandler.Instance.SetSettingsData("OfflineAbout_LastVersion", (string)CBOX_VersionsForProductList.SelectedItem);

        }
    }
}
