/*
 * Turns a stored position-error map into an HTML page and opens it in the default browser.
 * GenerateAndOpen reads the map's values from the table and derives each encoder's grid positions
 * from its start and gap. It turns both into JavaScript array literals and passes them to
 * BuildHtml, which fills them into a page template. The page refines the coarse grid by
 * SubDivisions steps per interval and interpolates there, so only grid values are written to the
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace FeedbackLib.ErrorMapping
{
    /// <summary>
    /// Generates a self-contained HTML file with Plotly.js visualizations of the error map
    /// and opens it in the default browser. Uses JavaScript for interpolation (matching the
    /// controller's algorithm) so the HTML file is small even with thousands of grid points.
    /// </summary>
    public static class HtmlPreviewGenerator
    {
        // Must match the controller's linear interpolation granularity
        private const int SubDivisions = 8;

        /// <summary>
        /// Generate an HTML preview and open it in the default browser.
        /// </summary>
        /// <param name="numEncoders">1, 2, or 3 active encoders</param>
        /// <param name="encoders">Encoder configs (EncoderIndex 0, 1, 2)</param>
        /// <param name="tableCore">Table with error values (must already be uploaded)</param>
        /// <param name="mapStartIndex">Start index in table for this map</param>
        public static void GenerateAndOpen(int numEncoders, List<Encoder> encoders, TableCore tableCore, int mapStartIndex)
        {
            var enc1 = encoders[0];
            int nRows = enc1.TableLength;
            // Unused axes count as length 1, so totalPoints is always the product of the active
            // axes' lengths: lengths 10, 5 and 3 give 150 values, while a single encoder of length
            // 10 gives 10.
            int nCols = numEncoders >= 2 ? encoders[1].TableLength : 1;
            int nLayers = numEncoders >= 3 ? encoders[2].TableLength : 1;
            int totalPoints = nRows * nCols * nLayers;

            // Read error values
            var tableValues = tableCore.GetValuesRange(mapStartIndex, totalPoints);

            // Encoder positions as JS arrays
            string enc1PosJs = ToJsArray(BuildPositionArray(encoders[0]));
            // An empty literal keeps the template's enc2Pos and enc3Pos valid JavaScript; the page
            // reads these arrays only when numEncoders says the axis exists.
            string enc2PosJs = "[]";
            string enc3PosJs = "[]";
            if (numEncoders >= 2)
            {
                enc2PosJs = ToJsArray(BuildPositionArray(encoders[1]));
            }
            // With three encoders these positions label the layers, one entry per nRows*nCols
            // block of the flat array.
            if (numEncoders >= 3)
            {
                enc3PosJs = ToJsArray(BuildPositionArray(encoders[2]));
            }

            // Flat data in table layout: flat[row + col*nRows + layer*nRows*nCols]
            var flatSb = new StringBuilder("[");
            // Values go out in table order, and the page indexes them as row + col*nRows +
            // layer*nRows*nCols: with 3 rows and 2 columns, row 1 of column 1 in layer 0 is
            // element 4, and the first value of layer 1 is element 6. The page's grid extraction
            // depends on exactly this order.
            for (int i = 0; i < tableValues.Count; i++)
            {
                if (i > 0) flatSb.Append(',');
                flatSb.Append(tableValues[i].Value);
            }
            flatSb.Append(']');

            // In the page, one encoder plots only the first nRows flat values, which are column 0
            // of layer 0. Otherwise the surface puts the 2nd encoder on x and the 1st on y,
            // because Plotly reads z[i][j] at y[i], x[j] and the interpolated grid is indexed by
            // fine row, then fine column. Colors span ±absMax so zero stays white, and an absMax
            // of 0 is raised to 1 to keep the range non-empty. With three encoders, the dropdown
            // is filled before layer 0 is drawn, and each selection redraws the chart through
            // Plotly.newPlot.
            string html = BuildHtml(numEncoders, nRows, nCols, nLayers,
                enc1PosJs, enc2PosJs, enc3PosJs, flatSb.ToString());

            // Each call overwrites the same file in the temp folder, so a new preview replaces the
            // previous one instead of adding files.
            string path = Path.Combine(Path.GetTempPath(), "errmap_preview.html");
            File.WriteAllText(path, html, Encoding.UTF8);
            // UseShellExecute makes the operating system open the .html path with its registered
            // handler, normally the default browser, rather than run it as a program.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>
        /// Grid positions are evenly spaced from StartPosition by PositionGap: start 1000, gap 500
        /// and length 4 give [1000, 1500, 2000, 2500].
        /// </summary>
        private static long[] BuildPositionArray(Encoder encoder)
        {
            long[] positions = new long[encoder.TableLength];
            for (int i = 0; i < encoder.TableLength; i++)
            {
                // Casting the index to long makes the multiplication 64-bit, so a long table with
                // a large gap doesn't wrap at int range before the start is added.
                positions[i] = encoder.StartPosition + (long)i * encoder.PositionGap;
            }
            return positions;
        }

        /// <summary>
        /// Joins values with commas inside brackets to form a JavaScript array literal, such as
        /// [1000,1500]; an empty array becomes [].
        /// </summary>
        private static string ToJsArray(long[] arr)
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < arr.Length; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(arr[i]);
            }
            sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// Placeholders {0} to {7} carry the counts and arrays, and {8} passes SubDivisions as
        /// CFG.k. Every literal brace in the template is doubled, so a brace added to the CSS or
        /// script must be doubled too, or string.Format throws. In the page, buildFinePositions
        /// puts k points in each interval, giving (n-1)*k+1 points: [0, 800, 1600] with k 8 becomes
        /// 17 points 100 apart. interp1d holds the end values outside the grid. interp2d first
        /// interpolates each original column along the rows, then each fine row across the columns.
        /// </summary>
        private static string BuildHtml(int numEncoders, int nRows, int nCols, int nLayers,
            string enc1PosJs, string enc2PosJs, string enc3PosJs, string flatDataJs)
        {
            // Use string.Format with indexed placeholders to avoid conflicts between
            // .NET format specifiers and JS :, syntax (e.g. {x:,.0f})
            return string.Format(@"<!DOCTYPE html>
<html>
<head>
<meta charset=""utf-8""/>
<title>Error Mapping Preview</title>
<script src=""https://cdn.plot.ly/plotly-2.35.2.min.js""></script>
<style>
  body {{ font-family: Arial, sans-serif; margin: 20px; background: #f8f8f8; }}
  h2 {{ color: #333; margin-bottom: 5px; }}
  #layerSelect {{ margin: 10px 0; font-size: 14px; }}
  #layerSelect select {{ padding: 4px 8px; font-size: 14px; }}
  .chart-container {{ background: white; border-radius: 6px; box-shadow: 0 1px 4px rgba(0,0,0,0.1); margin-bottom: 20px; }}
</style>
</head>
<body>

<h2>Error Mapping Preview</h2>
<div id=""layerSelect"" style=""display:none"">
  <label><b>3rd Encoder Layer:</b></label>
  <select id=""layerDropdown"" onchange=""onLayerChanged()""></select>
</div>

<div id=""surfaceChart"" class=""chart-container"" style=""display:none""></div>
<div id=""lineChart"" class=""chart-container"" style=""display:none""></div>

<script>
'use strict';

const CFG = {{
  numEncoders: {0},
  nRows:   {1},
  nCols:   {2},
  nLayers: {3},
  enc1Pos: {4},
  enc2Pos: {5},
  enc3Pos: {6},
  flat:    {7},
  k:       {8}
}};

const COLORSCALE = [[0,'rgb(0,0,255)'],[0.5,'rgb(255,255,255)'],[1,'rgb(255,0,0)']];

// ---- Helpers ----

function linspace(a, b, n) {{
  const arr = [];
  if (n <= 1) {{ arr.push(a); return arr; }}
  const step = (b - a) / (n - 1);
  for (let i = 0; i < n; i++) arr.push(a + step * i);
  return arr;
}}

function buildFinePositions(positions, k) {{
  if (positions.length <= 1) return positions.slice();
  const fine = [];
  for (let i = 0; i < positions.length - 1; i++) {{
    const a = positions[i], b = positions[i + 1];
    for (let j = 0; j < k; j++)
      fine.push(a + (b - a) * j / k);
  }}
  fine.push(positions[positions.length - 1]);
  return fine;
}}

// 1D linear interpolation with clamping (matches controller)
function interp1d(xOrig, yOrig, xFine) {{
  const n = xOrig.length;
  return xFine.map(x => {{
    if (x <= xOrig[0])     return yOrig[0];
    if (x >= xOrig[n - 1]) return yOrig[n - 1];
    // find interval
    let lo = 0;
    for (let i = 1; i < n; i++) {{
      if (xOrig[i] >= x) {{ lo = i - 1; break; }}
    }}
    const t = (x - xOrig[lo]) / (xOrig[lo + 1] - xOrig[lo]);
    return yOrig[lo] + t * (yOrig[lo + 1] - yOrig[lo]);
  }});
}}

// Extract a 2D grid[row][col] from the flat array for a given layer
function extractGrid(layer) {{
  const pageSize = CFG.nRows * CFG.nCols;
  const grid = [];
  for (let r = 0; r < CFG.nRows; r++) {{
    grid[r] = [];
    for (let c = 0; c < CFG.nCols; c++)
      grid[r][c] = CFG.flat[layer * pageSize + c * CFG.nRows + r];
  }}
  return grid;
}}

// Bilinear interpolation via separable 1D interpolations (matches controller: 3 linear interps)
function interp2d(rowPos, colPos, grid, fineRowPos, fineColPos) {{
  const nOrigRows = rowPos.length;
  const nOrigCols = colPos.length;
  const nFineRows = fineRowPos.length;
  const nFineCols = fineColPos.length;

  // Step 1: for each original column, interpolate along rows
  const Zx = [];  // Zx[origCol][fineRow]
  for (let c = 0; c < nOrigCols; c++) {{
    const colValues = [];
    for (let r = 0; r < nOrigRows; r++) colValues.push(grid[r][c]);
    Zx.push(interp1d(rowPos, colValues, fineRowPos));
  }}

  // Step 2: for each fine row, interpolate across columns
  const Z_hi = [];
  for (let fr = 0; fr < nFineRows; fr++) {{
    const rowSlice = [];
    for (let c = 0; c < nOrigCols; c++) rowSlice.push(Zx[c][fr]);
    Z_hi.push(interp1d(colPos, rowSlice, fineColPos));
  }}

  return Z_hi;
}}

// ---- 1D Rendering ----

function render1D() {{
  document.getElementById('lineChart').style.display = 'block';

  const values = [];
  for (let r = 0; r < CFG.nRows; r++) values.push(CFG.flat[r]);

  const finePos = buildFinePositions(CFG.enc1Pos, CFG.k);
  const fineVals = interp1d(CFG.enc1Pos, values, finePos);

  const traces = [
    {{
      x: finePos, y: fineVals,
      mode: 'lines',
      line: {{ color: 'rgb(100,100,200)', width: 2 }},
      name: 'Interpolated',
      hovertemplate: 'Position: %{{x:,.0f}}<br>Error: %{{y:,.0f}}<extra></extra>'
    }},
    {{
      x: CFG.enc1Pos, y: values,
      mode: 'markers',
      marker: {{ size: 8, color: 'rgb(200,50,50)', symbol: 'diamond' }},
      name: 'Grid points',
      hovertemplate: 'Position: %{{x:,.0f}}<br>Error: %{{y:,.0f}}<extra></extra>'
    }}
  ];

  Plotly.newPlot('lineChart', traces, {{
    title: '1D Error Map',
    xaxis: {{ title: '1st Encoder (counts)' }},
    yaxis: {{ title: 'Error (counts)' }},
    height: 500,
    hovermode: 'closest'
  }}, {{ responsive: true }});
}}

// ---- 2D/3D Rendering ----

function render2D(grid, layerLabel) {{
  document.getElementById('surfaceChart').style.display = 'block';

  const fineRowPos = buildFinePositions(CFG.enc1Pos, CFG.k);
  const fineColPos = buildFinePositions(CFG.enc2Pos, CFG.k);
  const Z_hi = interp2d(CFG.enc1Pos, CFG.enc2Pos, grid, fineRowPos, fineColPos);

  // Compute zmin/zmax symmetric around 0 for consistent coloring
  let absMax = 0;
  for (let r = 0; r < Z_hi.length; r++)
    for (let c = 0; c < Z_hi[r].length; c++)
      absMax = Math.max(absMax, Math.abs(Z_hi[r][c]));
  if (absMax === 0) absMax = 1;

  const title = layerLabel ? 'Error Map — Layer: ' + layerLabel : 'Error Map';

  // Build original grid point coordinates for markers
  const markerX = [], markerY = [], markerZ = [], markerText = [];
  for (let r = 0; r < CFG.nRows; r++) {{
    for (let c = 0; c < CFG.nCols; c++) {{
      markerY.push(CFG.enc1Pos[r]);
      markerX.push(CFG.enc2Pos[c]);
      markerZ.push(grid[r][c]);
      markerText.push('1st: ' + CFG.enc1Pos[r].toLocaleString() +
                       '<br>2nd: ' + CFG.enc2Pos[c].toLocaleString() +
                       '<br>Error: ' + grid[r][c].toLocaleString());
    }}
  }}

  const traces = [
    {{
      type: 'surface',
      x: fineColPos, y: fineRowPos, z: Z_hi,
      colorscale: COLORSCALE,
      cmin: -absMax, cmax: absMax,
      hovertemplate: '2nd Enc: %{{x:,.0f}}<br>1st Enc: %{{y:,.0f}}<br>Error: %{{z:,.0f}}<extra></extra>',
      showscale: true,
      colorbar: {{ title: 'Error' }}
    }},
    {{
      type: 'scatter3d',
      x: markerX, y: markerY, z: markerZ,
      mode: 'markers',
      marker: {{ size: 4, color: 'black', symbol: 'diamond' }},
      name: 'Grid points',
      text: markerText,
      hovertemplate: '%{{text}}<extra></extra>'
    }}
  ];

  Plotly.newPlot('surfaceChart', traces, {{
    title: title,
    scene: {{
      xaxis: {{ title: '2nd Encoder (counts)' }},
      yaxis: {{ title: '1st Encoder (counts)' }},
      zaxis: {{ title: 'Error (counts)' }}
    }},
    height: 900,
    margin: {{ l: 0, r: 0, t: 40, b: 0 }}
  }}, {{ responsive: true }});
}}

// ---- 3D Layer management ----

function init3DLayers() {{
  const sel = document.getElementById('layerDropdown');
  for (let l = 0; l < CFG.nLayers; l++) {{
    const opt = document.createElement('option');
    opt.value = l;
    opt.text = CFG.enc3Pos[l].toLocaleString() + ' counts';
    sel.appendChild(opt);
  }}
  document.getElementById('layerSelect').style.display = 'block';
}}

function onLayerChanged() {{
  const layer = parseInt(document.getElementById('layerDropdown').value);
  const grid = extractGrid(layer);
  const label = CFG.enc3Pos[layer].toLocaleString() + ' counts';
  render2D(grid, label);
}}

// ---- Main ----

if (CFG.numEncoders === 1) {{
  render1D();
}} else {{
  if (CFG.numEncoders === 3) init3DLayers();
  const grid = extractGrid(0);
  const label = CFG.numEncoders === 3 ? CFG.enc3Pos[0].toLocaleString() + ' counts' : null;
  render2D(grid, label);
}}

</script>
</body>
</html>", numEncoders, nRows, nCols, nLayers,
                    enc1PosJs, enc2PosJs, enc3PosJs, flatDataJs, SubDivisions);
        }
    }
}
