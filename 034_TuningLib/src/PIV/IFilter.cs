/*
 * Describes one filter stage of a servo axis. It covers its validity check, the parameters to
 * download and the upload from an axis, and conversion to and from the filter definition list in
 * either percent or parameter units. It also covers serialization, clearing and the values used
 * for calculation. Edits are reported through DataChangedEvent and apply requests through
 * ApplyRequestedEvent, while UploadEndedEvent and ErrorEvent carry the outcome of an upload.
 */
using GeneralComms;
using GeneralServices;
using System;
using System.Collections.Generic;

namespace TuningLib.PIV
{
    interface IFilter
    {
        event SimpleEvent UploadEndedEvent;
        event SimpleEvent ErrorEvent;
        Action DataChangedEvent { get; set; }
        Action ApplyRequestedEvent { get; set; }

        int FilterIndex { get; }
        bool IsUsed { get; }
        string TypeName { get; }

        string IsFilterValid();

        List<MsgToControlArgs> GetParamsToDownload();

        void StartUploading(string axis);

        /// <param name="isScalePercent">if true, the parameters' scale is percent, otherwise it's parameter units</param>
        /// <returns>List of Filter params in this order: 4.8.32 - 4.8.43</returns>
        List<double> GetFiltDefParams(bool isScalePercent);

        /// <summary>
        /// Updates this Filter's params in this order: 4.8.32 - 4.8.43
        /// </summary>
        void SetByFiltDef(bool isEnabled, List<double> filtDefParams);

        List<string> Serialize();
        void Deserialize(List<string> data);
        /// <returns>Filter freq if LPF2 and enabled, otherwise NaN</returns>
        double GetFiltFreqIfLPF2AndEnabled();

        /// <summary>
        /// Clears the Filter, meaning WITHOUT filtering, if relevant changes into BiQuad Filter
        /// </summary>
        void ClearFilter();

        void ClearChangedStatus();

        string GetParamsString();

        /// <summary>
        /// for Notch and BiQuad Filter -> getting 7 params (15....21)
        /// for LPF and HPF Filter -> returns second order params calculated (where f >= fs/20)
        /// </summary>
        List<double> GetForCalculation();
    }
}
