/*
 * Builds one candidate controller per plant from a bandwidth and that plant's gain, using the
 * first design-method coefficient set loaded from an embedded XML resource.
 * CalculateAFR_ForAllPlantsAndControllers then runs a frequency-response calculation for every
 * controller against every plant, marks a controller unstable at the first plant that gives a
 * non-positive phase margin, scores the remaining ones, and picks the lowest cost. Bandwidth must
 * be set before that call, and Controllers is rebuilt on each call.
 */
using SyvaZo.Services;
using AlgorithmsWrapper;
using Charter;
using DesignIdentCommon;
using DesignLib.Properties;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;


namespace DesignLib.ViewModels
{
  public class DesignMethodData
  {
    public double W12_d { get; set; }
    public double W12_gmean { get; set; }
    public string Name { get; set; }

    public override string ToString()
    {
      return Name;
    }
  }

  public class ControllerCalculator
  {

    public List<DesignMethodData> DesignMethods {get;}    
    public double Bandwidth { get; set; }
    /// <summary>
    /// Kept in the same order as the plant list passed in, and each controller's Performances gets
    /// one entry per plant in plant order.
    /// </summary>
    public List<Controller> Controllers { get; }= new List<Controller>();

    public ControllerCalculator()
    {
      DesignMethods = InitDesignMethodDataFromXML();
    }

    /// <summary>
    /// Example with coefficients 1.0 and 1.0 and bw 10: W1_2 is 0.5, omega is about 62.83, PosGain
    /// is 31, VelKi is 6, and AccFFW is 4194304 divided by plantGain.
    /// </summary>
    internal Controller CalculateController(double bw, double plantGain)
    {
      double W1_2, W1_2_d, W1_2_gmean;

      double omega;
      double posGain, velGain, velKi, accFFW;

      // Only the first loaded method is used.
      var d = DesignMethods[0];
      W1_2_d = d.W12_d;
      W1_2_gmean = d.W12_gmean;

      // Calculate initial controller parameters
      W1_2 = 0.5*W1_2_gmean * Math.Sqrt(W1_2_d);
      // The bandwidth is taken in hertz and converted to radians per second.
      omega = 2 * Math.PI * bw;
      posGain = W1_2 * omega;
      velKi = (W1_2_gmean / (10 * Math.Sqrt(W1_2_d))) * omega;
      // Divides the 2^16-scaled omega by the plant gain and by the magnitudes sqrt(1+W1_2²) and
      // sqrt(1+k²), where k is the same coefficient used for velKi.
      velGain = (Math.Pow(2, 16) * omega) / (plantGain * Math.Sqrt(1 + W1_2 * W1_2) * Math.Sqrt(1 + (W1_2_gmean / (10 * Math.Sqrt(W1_2_d))) * (W1_2_gmean / (10 * Math.Sqrt(W1_2_d)))));
      accFFW = Math.Pow(2, 22) / plantGain;

      return new Controller() { PosGain = (int)Math.Round(posGain), VelKi = (int)Math.Round(velKi), VelGain = (int)Math.Round(velGain), AccFFW = (int)Math.Round(accFFW) };
    }

    // Calculate final controller parameters and measurements
    /// <returns>error message, or an empty string on success</returns>
    internal string CalculateAFR_ForAllPlantsAndControllers(List<PlantData> allPlantsData, out int bestCtrlrIdx)
    {
      bestCtrlrIdx = -1;
      CalculateControllersByPlants(allPlantsData);

      // In order to run this algorithm, we need frequency, gain, phase of a plant not "system identification" plant
      // (i.e. the plant which the system identification algorithm activated upon).
      CAFR_InParams inParams = new CAFR_InParams { FunctionType = 1 };
      // The sampling time comes from the sampling rate of the active control set of the "Design"
      // graph.
      double sampFreq = GraphsHandler.Instance["Design"].ControlSets.ActiveSetData.SamplingRate;
      inParams.Params.SamplingTime = 1 / sampFreq;
      // All five coefficient lists of every filter are zeroed, so only the controller gains shape
      // the response.
      inParams.Filters.PosFilt1 = new List<double> { 0, 0, 0, 0, 0 };
      inParams.Filters.VelFilt1 = new List<double> { 0, 0, 0, 0, 0 };
      inParams.Filters.VelFilt2 = new List<double> { 0, 0, 0, 0, 0 };
      inParams.Filters.VelFilt3 = new List<double> { 0, 0, 0, 0, 0 };
      inParams.Filters.VelFilt4 = new List<double> { 0, 0, 0, 0, 0 };

      // A single output object is reused for every run, and its values are copied into a new
      // PerformanceValues after each run.
      CAFR_ReturnParams outParams = new CAFR_ReturnParams();

      foreach (var plantData in allPlantsData)
      {
        inParams.FreqList = plantData.Frequency.Data;
        inParams.GainList = plantData.Gain.Data;
        inParams.PhaseList = plantData.Phase.Data;

        foreach (var controller in Controllers)
        {
          // A controller already marked unstable on an earlier plant gets null here, which keeps
          // its Performances aligned with the plant index.
          if (!String.IsNullOrEmpty(controller.UnstableDueToPlant))
          {
            controller.Performances.Add(null);
            continue;
          }
          inParams.Params.PosGain = controller.PosGain;
          inParams.Params.VelGain = controller.VelGain;
          inParams.Params.VelKi = controller.VelKi;
          inParams.Params.AccFFW = controller.AccFFW;
          bool isAFRsuccessful = Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, outParams);
          if (!isAFRsuccessful)
            return String.Format("Failed running calculation (2) err = {0}.\n{1}.", outParams.ErrorCode, "Please contact Cynevex for support");

          // Update "Magic Numbers"
          PerformanceValues.UpdateCAFR_MagicNumbers(outParams);

          // The performance for this plant is still recorded, and only later plants get null.
          if (outParams.PM <= 0)
          {
            controller.UnstableDueToPlant = plantData.PlantTitle;
          }

          var performanceValues = new PerformanceValues(outParams);
          controller.Performances.Add(performanceValues);
        }
      }

      bestCtrlrIdx = CalculateAllValidControllersCosts();
      if (bestCtrlrIdx == -1)
        return "Unable to calculate estimation - no valid controllers.";
      return "";
    }

    private void CalculateControllersByPlants(IEnumerable<PlantData> plantData)
    {
      Controllers.Clear();
      foreach (var plant in plantData)
      {
        var ctrlr = CalculateController(Bandwidth, plant.PlantGain);
        ctrlr.SrcPlantTitle = plant.PlantTitle;
        Controllers.Add(ctrlr);
      }
    }

    private int CalculateAllValidControllersCosts()
    {
      var validControllers = Controllers.Where(d => String.IsNullOrEmpty(d.UnstableDueToPlant)).ToList();

      if (validControllers.Count == 0)
        return -1;

      foreach (var ctrlr in validControllers)
      {
        var validPerformances = ctrlr.Performances.Where(d => d != null).ToList();

        List<double> PMs = validPerformances.Select(validPerf => validPerf.PM).ToList();
        List<double> GMs_pos = validPerformances.Select(validPerf => validPerf.GM_pos).ToList();
        List<double> GMs_neg = validPerformances.Select(validPerf => validPerf.GM_neg).ToList();
        List<double> peakGains = validPerformances.Select(validPerf => validPerf.CLPeakGain).ToList();

        // Peak gain is not part of this check, so a controller whose peak gains are all NaN can
        // still get a cost.
        if (PMs.All(double.IsNaN) || GMs_pos.All(double.IsNaN) ||
            GMs_neg.All(double.IsNaN))
        {
          // if all values of one of the params are NaN, define the controller cost as NaN
          ctrlr.Cost = double.NaN;
          continue;
        }

        double curr_PM, curr_GM_pos, curr_GM_neg, curr_peakGain;
        // Worst takes the minimum of each metric over the plants, and Mean takes the arithmetic
        // average. Any other method value leaves Cost untouched.
        switch (DesignCostCalculator.Instance.ControlParamsFmMethod)
        {
          case DesignCostCalculator.ControlParamsFmMethods.Worst:
            curr_GM_pos = GMs_pos.Min();
            curr_GM_neg = GMs_neg.Min();
            curr_PM = PMs.Min();
            curr_peakGain = peakGains.Min();
            ctrlr.Cost = DesignCostCalculator.Instance.CalculateCost(curr_PM, curr_GM_pos, curr_GM_neg, curr_peakGain);
            break;

          case DesignCostCalculator.ControlParamsFmMethods.Mean:
            curr_GM_pos = GMs_pos.Sum() / GMs_pos.Count;
            curr_GM_neg = GMs_neg.Sum() / GMs_neg.Count;
            curr_PM = PMs.Sum() / PMs.Count;
            curr_peakGain = peakGains.Sum() / peakGains.Count;
            ctrlr.Cost = DesignCostCalculator.Instance.CalculateCost(curr_PM, curr_GM_pos, curr_GM_neg, curr_peakGain);
            break;
        }
      }

      // NaN costs are dropped. On a tie the first controller in list order wins, and the index
      // returned refers to the full Controllers list.
      var costs = validControllers.Select(d => d.Cost).Where(d => !double.IsNaN(d)).ToList();

      if (costs.Count == 0)
        return -1;

      double minCost = costs.Min();
      return Controllers.IndexOf(validControllers.First(d => d.Cost == minCost));
    }

    private List<DesignMethodData> InitDesignMethodDataFromXML()
    {
      // XmlHandler is built from a file path, so the resource text is written to the temp folder
      // first and overwritten on every construction.
      string tempPath = Path.GetTempPath() + "DesignMethodsParameters.xml";

      var res = new List<DesignMethodData>();

      try
      {

        using (StreamWriter outputFile = new StreamWriter(tempPath))
        {
          outputFile.Write(Resource.DesignMethodsParameters);
        }

        var xmlHandler = new XmlHandler(tempPath);
        var dataSets = xmlHandler.GetXmlNodeByName("DesignMethodsParameters/ModifiedBWMethodData/Set");

        if (dataSets == null)
          throw new Exception("Invalid DesignMethodsParameters.xml file");

        // Each Set becomes one entry. Child nodes with other names are ignored, and a missing
        // W12-d or W12-gmean leaves its default value.
        foreach (XmlNode set in dataSets)
        {
          var methodData = new DesignMethodData();
          foreach (XmlNode valueNode in set.ChildNodes)
          {
            if (valueNode.Name == "Name")
            {
              methodData.Name = valueNode.InnerText;
            }
            else if (valueNode.Name == "W12-d")
            {
              // The invariant culture keeps decimal points parsing the same on any locale.
              methodData.W12_d = Double.Parse(valueNode.InnerText, CultureInfo.InvariantCulture); ;
            }
            else if (valueNode.Name == "W12-gmean")
            {
              methodData.W12_gmean = Double.Parse(valueNode.InnerText, CultureInfo.InvariantCulture); ;
            }
          }
          res.Add(methodData);
        }
      }
      catch (Exception)
      {
        // Any failure, whether writing, reading, a missing node path or a bad number, discards
        // partial results and leaves a single "Standard" set with both coefficients at 1.0.
        res.Clear();
        var methodData = new DesignMethodData() { Name = "Standard", W12_d = 1.0, W12_gmean = 1.0 };
        res.Add(methodData);
      }
      return res;
    }
  }
}
