/*
 * Holds a piecewise-linear percentage curve over bars as parallel arrays of segments, each with
 * start and end positions and start and end values, with cnt slots in use. init seeds one flat
 * segment, cutLine and cutLineI split a segment by inserting a slot, removeLine and mergeLines
 * close slots, and the moveLine overloads change values and positions. shiftLine and the dragging
 * moveLine add their offsets to the T arrays, so those must hold the pre-drag values.
 */
using System.Windows.Forms;

namespace Concerto
{
	public class PercentageCurve
	{
		/// <summary>
		/// Capacity of every segment array; cutLineI writes slot cnt, so cnt must stay below this.
		/// </summary>
		const int MAXSIZE = 2500;
		public float[] pCurveValSt = new float[MAXSIZE];
		public float[] pCurveValEnd = new float[MAXSIZE];
		public float[] pCurveSt = new float[MAXSIZE];
		public float[] pCurveEnd = new float[MAXSIZE];
		/// <summary>
		/// Baselines for shiftLine and moveLine; offsets are added to these, not the live values,
		/// so repeated calls with growing dx and dy do not accumulate.
		/// </summary>
		public float[] pCurveValStT = new float[MAXSIZE];
		public float[] pCurveValEndT = new float[MAXSIZE];
		public float[] pCurveStT = new float[MAXSIZE];
		public float[] pCurveEndT = new float[MAXSIZE];
		public float highlightSStart = -1, highlightSEnd = -1;
		public int highlightSIDStart = -1, highlightSIDEnd = -1;
		public int isSelectingSegments = 0;
		public string name = "";
		public string desc = "";
		public string date = "";
		public string filename = "";
		public int dStart = 0;
		public int dEnd = 0;
		public int dBars = 0;
		public int cnt = 0;
		public int nBar = 0;
		public int ID = 0;
		public int activePC = 0;
		public int pcID = 0;
		public bool edited = false;
		
		public PercentageCurve()
		{
		}
		
		public void init(int n)
		{
			name = desc = date = filename = "";
			nBar = n;

			pCurveValSt[0] = 100;
			pCurveValEnd[0] = 100;
			pCurveSt[0] = 0;
			pCurveEnd[0] = nBar;
			
			edited = false;
			// Example: init(32) gives one segment from 0 to 32 with values 100 to 100.
			cnt = 1;
		}
		
		public void setFilename(string f)
		{
			filename = f;
		}
		public void initNull(int n)
		{
			nBar = n;
			cnt = 0;
		}
		
		public void setDate(string d)
		{
			date = d;
		}
		
		public void setName(string n)
		{
			name = n;
		}
		
		public void setDesc(string d)
		{
			desc = d;
		}
		
		public void cutLineSt(float pos)
		{
			int i;
			
			for(i = 0; i < cnt; i++){
				// Half-open test: a pos equal to a segment start matches it, and cutting there
				// leaves a zero-length segment before the original.
				if(pCurveSt[i] <= pos && pos < pCurveEnd[i])
					break;
			}
			if(i == cnt) return;
			
			cutLineI(pos, i);
		}
		
		public bool cutLine(float pos)
		{
			int i;
			
			for(i = 0; i < cnt; i++){
				// Strict bounds: a pos on a boundary or outside every segment makes no cut and
				// returns false, which stops the horizontal moveLine recursing.
				if(pCurveSt[i] < pos && pos < pCurveEnd[i])
					break;
			}
			if(i == cnt) return false;
			
			cutLineI(pos, i);

			return true;
		}
		
		public void cutLineI(float pos, int i)
		{
			int j;
			// Copies from the top down so no slot is overwritten before it is moved.
			for(j = cnt; j > i; j--){
				pCurveValSt[j] = pCurveValSt[j - 1];
				pCurveValEnd[j] = pCurveValEnd[j - 1];
				pCurveSt[j] = pCurveSt[j - 1];
				pCurveEnd[j] = pCurveEnd[j - 1];
			}
			
			// Example: segment 0 to 10 with values 100 to 120, pos 4 gives p 0.4 and v 108, shared
			// by both halves.
			float p = 1.0f * (pos - pCurveSt[i]) / (pCurveEnd[i] - pCurveSt[i]);
			float v = p * pCurveValEnd[i] + (1.0f - p) * pCurveValSt[i];
			
			pCurveValEnd[i] = v;
			pCurveEnd[i] = pos;
			pCurveValSt[i+1] = v;
			pCurveSt[i+1] = pos;
			cnt ++;
		}
		
		public int checkCutLine(int i, int dStart, int dEnd)
		{
			// Adds 1 when a cut at dStart is tried and 2 for dEnd, whether or not cutLine
			// succeeded.
			int quantize_flag = 0;
			if(i == -1) return 0;
			
			float l, r;
			
			l = pCurveSt[i];
			r = pCurveEnd[i];
			
			if(l < dStart){
				cutLine(dStart);
				quantize_flag ++;
			}
			// r was read before the first cut, so this still tests the original segment's end.
			if(r > dEnd){
				cutLine(dEnd);
				quantize_flag += 2;
			}
			return quantize_flag;
		}
		
		public void mergeLines(int i, int j)
		{
			// Segment i takes j's end point and value; only slot j is removed, any slots between
			// are kept.
			pCurveEnd[i] = pCurveEnd[j];
			pCurveValEnd[i] = pCurveValEnd[j];
			removeLine(j);
		}
		
		public void removeLine(int i)
		{
			for(int j = i; j < cnt - 1; j++){
				pCurveSt[j] = pCurveSt[j+1];
				pCurveEnd[j] = pCurveEnd[j+1];
				pCurveValSt[j] = pCurveValSt[j+1];
				pCurveValEnd[j] = pCurveValEnd[j+1];
			}
			cnt --;
		}
		
		public void shiftLine(int i, int e, float dy)
		{
			// e of 1 changes only the end, -1 only the start, any other value both.
			if(e != 1)
				pCurveValSt[i] = pCurveValStT[i] + dy ;
			if(e != -1)
				pCurveValEnd[i] = pCurveValEndT[i] + dy;
		}
		
		public void moveLine(int i, int e, float dx, float dy, int dStart, int dEnd, int quan, float high)
		{
			if(i == -1) return;
			if(e != 1){
				pCurveValSt[i] = pCurveValStT[i] + dy;
				// Clamped to 40..160: a baseline of 150 with dy 20 gives 160.
				if(pCurveValSt[i] > 160)
					pCurveValSt[i] = 160;
				else if(pCurveValSt[i] < 40)
					pCurveValSt[i] = 40;
				
				// quan of -1 moves the position by dx; any other value snaps it to high.
				if(quan == -1)
					pCurveSt[i] = pCurveStT[i] + dx;
				else
					pCurveSt[i] = high ;
			}
			if(e != -1){
				pCurveValEnd[i] = pCurveValEndT[i] + dy;
				if(pCurveValEnd[i] > 160)
					pCurveValEnd[i] = 160;
				else if(pCurveValEnd[i] < 40)
					pCurveValEnd[i] = 40;
				
				if(quan == -1)
					pCurveEnd[i] = pCurveEndT[i] + dx;
				else
					pCurveEnd[i] = high ;
			}
		}
		
		public void moveLine(float pos, float v, int dStart, int dEnd)	// percentage curve (horizontal)
		{
			int i;
			
			for(i = 0; i < cnt; i++){
				if(pCurveSt[i] <= pos && pos < pCurveEnd[i])
					break;
			}
			if(i == cnt) return;
			
			float l, r;
			
			l = pCurveSt[i];
			r = pCurveEnd[i];
			
			// After a cut, the search runs again so only the part inside dStart..dEnd is raised by
			// v. Where no cut is made, the segment lies outside and is left alone.
			if(l < dStart){
				if(cutLine(dStart))
					moveLine(pos, v, dStart, dEnd);
				return;
			}
			if(r > dEnd){
				if(cutLine(dEnd))
					moveLine(pos, v, dStart, dEnd);
				return;
			}
			
			// Reached only when the segment lies within dStart..dEnd.
			pCurveValSt[i] += v;
			pCurveValEnd[i] += v;
		}
		
		private void movePoint(float x, float y, float v)
		{
			int i, j;
			for(i = 0; i < cnt; i++){
				if(pCurveSt[i] <= x && x < pCurveEnd[i])
					break;
			}
			j = i;
		}
	}
}
