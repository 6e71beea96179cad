/*
 * Wraps one chart model and exposes a got-focus command bound to this instance. The owner assigns
 * ChartGotFocus to learn when this chart receives focus.
 */
using System;
using System.Windows.Input;
using DataRecLib.Commands;
using DataRecLib.Models;

namespace DataRecLib.ViewModels
{
    internal class DataRecVectorsChartViewModel
    {
        public Action ChartGotFocus { get; set; }

        public DataRecVectorsChartM DataRecVectorChartM { get; }


        public ICommand GotFocusCommand { get; private set; }


        public DataRecVectorsChartViewModel(DataRecVectorsChartM dataRecVectorChartM)
        {
            DataRecVectorChartM = dataRecVectorChartM;

            GotFocusCommand = new DataRecVectorsChartGotFocusCommand(this);
        }
    }
}
