using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TesterLib.Models;
using PCSuiteControls.ListManager;


namespace TesterLib
{
	/// <summary>Interaction logic for TestsSetup.xaml</summary>
	public partial class TestsSetup:UserControl
    {
        private bool _DataChanged;
        public bool DataChanged
        {
            get => _DataChanged || Tests.Any( d => d.DataChanged );
            set
			{
                _DataChanged = value;
                if (!value)
                    foreach (TestBaseModel t in Tests)
                        t.DataChanged = false;
            }
        }

        public ListManagerModel ListManagerM { get; } = new ListManagerModel(IdentificationLib.WriteAfrFile.MaxPlants)
        { DontRemoveLast = true };

        private readonly GlobalSetup _GlobalSetup;
		public List<TestBaseModel> Tests {
			get => ListManagerM.GetCastedItemsList<TestBaseModel>();
			set => ListManagerM.InitList( value );
		}
		public TestDescriptionBase TestDesc{get; private set;}
		public int NumOfTests => ListManagerM.ListItems.Count;

		public TestsSetup( GlobalSetup globalSetup )
		{
			_GlobalSetup = globalSetup;
			InitializeComponent();
			DataContext = this;
            ListManagerM.RequestItemToAdd += CreateDefaultTest;
        }

		public void SetTestType( TestDescriptionBase description )
		{
			TestDesc = description;
			// Here we create the view instance bound to the ViewModels in the Tests property
			CC_TestView.Content = description.GetViewInstance();
		}

		public void UpdateGlobalAxes( List<AxisModel> globalAxes )
		{
			int checkedAxes = globalAxes.Count( d => d.IsChecked );

			// Check in TestViewM how many buttons we have, and decide whether we display 1 or 2 columns for the buttons
			foreach( TestBaseModel t in Tests )
			{
				t.UpdateAvailableAxes( globalAxes );
				t.AxesColumnTwoVisible = checkedAxes > ( t.LocationAxes.Count / 2 );
			}
		}

		internal void ValidateAndReadParamsFile()
		{
			if( NumOfTests == 0 ) throw new ArgumentException( "No tests are defined" );
			foreach( TestBaseModel t in Tests )
			{
				string s = t.IsValid();
				if( !string.IsNullOrEmpty( s ) ) throw new ArgumentException( $"Test '{t.TestName}': {s}" );
				// Must read now, since if there are errors we must abort at this stage
				t.BrowseFileM.ReadParametersIfNeed();
			}
		}

		internal TestBaseModel GetTestAt( int idx ) => (TestBaseModel)ListManagerM.ListItems[idx];

		internal List<string> GetParametersForBackup()
		{
			List<string> l = new List<string>();
			foreach( object o in ListManagerM.ListItems )
			{
				l.AddRange( ( (TestBaseModel)o ).GetParametersForBackup() );
			}

			return l.ToList(); // Duplicate list - avoid T4T-202
		}

		private TestBaseModel CreateDefaultTest()
		{
            TestBaseModel res = TestDesc.CreateTest();
			res.UpdateAvailableAxes( _GlobalSetup.GlobalAxes );
			res.RefreshFromController();
			return res;
		}
	}
}
