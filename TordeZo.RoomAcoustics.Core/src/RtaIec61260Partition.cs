/*
 * Averages the enabled L1 and L2 spectra with Aggregate and combines them index by index into
 * Calc, using LogSum, LogDiff or D according to the chosen RtaResult. Calculate then takes the
 * tolerance limits as High and Low, thinned to octave bands when the resolution is not one-third
 * octave. It reduces each of the three spectra to one value over the start-to-end index range and
 * stores them in SingleValue with the matching frequencies. GetResults and GetCalculations fill
 * the same four-slot result list and average-with-children tree as the GB50526 partition.
 */
using System.Collections.Generic;
using System.Linq;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// 使用IEC61260公式用于计算结果的数据分区
    /// </summary>
    internal class RtaIec61260Partition : Partition
    {

        /// <summary>
        /// 检查数据分区内是否存在计算所需的数据集
        /// </summary>
        protected override bool EnoughData()
        {
            if (Measurements.Count == 0)
            {
                return false;
            }

            if (L1.Count == 0)
            {
                Missing = new Block(Group.L1, 0);
            }

            // Unlike the GB50526 check, either group alone is enough; an empty L1 is still
            // reported through Missing.
            return L1.Count > 0 || L2.Count > 0;
        }

        /// <summary>
        /// 执行频谱平均值及频谱统计值计算任务
        /// </summary>
        internal override void Calculate()
        {
            // On failure only the measurement tree is built; Calc, SingleValue and Results are not
            // set.
            if (!EnoughData()) { IsValid = false; GetCalculations(); return; }

            // Both averages are taken even if one of the groups is empty.
            AvgL1 = Aggregate(L1);
            AvgL2 = Aggregate(L2);
            // An unrecognised RtaResult leaves Calc null, and GetResults then puts null in the
            // fourth slot.
            Calc = CalcFunc();

            // A missing or all-NaN tolerance set gives no limit line. For octave resolution the
            // filter keeps indices 1, 4, 7 and so on, the middle entry of each group of three, so
            // 30 values become 10.
            if (ToleranceSetObject.High == null || ToleranceSetObject.High.Values.All(double.IsNaN)) High = null;
            else High = _thirdOctave ? ToleranceSetObject.High.Values : ToleranceSetObject.High.Values.Where((x, i) => i % 3 == 1).ToArray();

            if (ToleranceSetObject.Low == null || ToleranceSetObject.Low.Values.All(double.IsNaN)) Low = null;
            else Low = _thirdOctave ? ToleranceSetObject.Low.Values : ToleranceSetObject.Low.Values.Where((x, i) => i % 3 == 1).ToArray();

            // The range is inclusive at both ends and must be valid for the frequency table of the
            // chosen resolution, because SingleValue reads that table at the same two indices.
            double r1 = AggregateResult(AvgL1, _startFrequencyIndex, _endFrequencyIndex);
            double r2 = AggregateResult(AvgL2, _startFrequencyIndex, _endFrequencyIndex);
            double rc = AggregateResult(Calc, _startFrequencyIndex, _endFrequencyIndex);
            var frequencies = _thirdOctave ? Const.Frequencies : Const.OctaveFrequencies;
            // The second level slot of SingleValue is always NaN for this partition.
            SingleValue = new FrequencyRangeValue(frequencies[_startFrequencyIndex], frequencies[_endFrequencyIndex], r1, double.NaN, r2, rc);
            
            GetResults();
            GetCalculations();
        }

        /// <summary>
        /// 根据IEC61260公式计算频谱统计值
        /// </summary>
        private double[] CalcFunc()
        {
            switch (_rtaResult)
            {
                case RtaResult.Sum: return LogSum(AvgL1, AvgL2);
                case RtaResult.Corr: return LogDiff(AvgL1, AvgL2);
                case RtaResult.D: return D(AvgL1, AvgL2);
                default: return null;
            }
        }

        /// <summary>
        /// 生成结果对象，备后期显示计算结果
        /// </summary>
        private void GetResults()
        {
            // This uses the same four-slot order as the GB50526 partition; the last entry uses the
            // group that RtaResults.GetGroup assigns to the result type.
            Results.Add(AvgL1 == null ? null : new Calculation(CalculationType.RTA, new Block(Group.L1, 0), "dB", AvgL1, Mapping, true, null));
            Results.Add(null);
            Results.Add(AvgL2 == null ? null : new Calculation(CalculationType.RTA, new Block(Group.L2, 0), "dB", AvgL2, Mapping, true, null));
            Results.Add(Calc == null ? null : new Calculation(CalculationType.RTA, new Block(RtaResults.GetGroup(_rtaResult), 0), "dB", Calc, Mapping, true, null));
        }

        /// <summary>
        /// 生成计算对象，备后期显示计算结果
        /// </summary>
        private void GetCalculations()
        {
            GetL1Calculations();
            GetL2Calculations();
        }

        /// <summary>
        /// L1组的计算对象
        /// </summary>
        protected void GetL1Calculations()
        {
            // Children come from EvenDisabledMeasurements; when it returns nothing, no L1 node is
            // added and Calculations may stay empty.
            var tp = EvenDisabledMeasurements(Group.L1);
            if (!tp.Any()) return;
            var r = new Calculation(CalculationType.Average, new Block(Group.L1, 0), "dB", AvgL1, Mapping, true, null);
            Calculations.Add(r);
            r.Children.AddRange(tp);
        }

        /// <summary>
        /// L2组的计算对象
        /// </summary>
        protected void GetL2Calculations()
        {
            var tp = EvenDisabledMeasurements(Group.L2);
            if (!tp.Any()) return;
            var r = new Calculation(CalculationType.Average, new Block(Group.L2, 0), "dB", AvgL2, Mapping, true, null);
            Calculations.Add(r);
            r.Children.AddRange(tp);
        }

        /// <summary>
        /// 是否为1/3倍频程
        /// </summary>
        private readonly bool _thirdOctave;

        /// <summary>
        /// 所使用的公差对象
        /// </summary>
        private readonly ToleranceSetObject ToleranceSetObject;

        /// <summary>
        /// 计算频谱统计值时使用的结果类型
        /// </summary>
        private readonly RtaResult _rtaResult;

        /// <summary>
        /// 计算频谱统计值时的起始频谱索引
        /// </summary>
        private readonly int _startFrequencyIndex;

        /// <summary>
        /// 计算频谱统计值时的终止频谱索引
        /// </summary>
        private readonly int _endFrequencyIndex;

        /// <summary>
        /// L1组中启用的测量数据
        /// </summary>
        private readonly List<double[]> _l1Measures;

        /// <summary>
        /// L2组中启用的测量数据
        /// </summary>
        private readonly List<double[]> _l2Measures;

        /// <summary>
        /// L1组中启用的测量数据
        /// </summary>
        protected List<double[]> L1
        { get { return _l1Measures; } }

        /// <summary>
        /// L2组中启用的测量数据
        /// </summary>
        protected List<double[]> L2
        { get { return _l2Measures; } }

        /// <summary>
        /// L1组测量数据的平均值
        /// </summary>
        internal double[] AvgL1;

        /// <summary>
        /// L2组测量数据的平均值
        /// </summary>
        internal double[] AvgL2;

        /// <summary>
        /// 频谱统计值
        /// </summary>
        internal double[] Calc;

        /// <summary>
        /// 初始化IEC61260测量点分区块
        /// </summary>
        /// <param name="measurements">测量数据</param>
        /// <param name="resolution">频谱分辨率</param>
        /// <param name="mapping">映射关系</param>
        /// <param name="tolerance">所使用的公差</param>
        /// <param name="rtaResult">计算频谱统计值时使用的结果类型</param>
        /// <param name="startIndex">计算频谱统计值时的起始频谱索引</param>
        /// <param name="endIndex">计算频谱统计值时的终止频谱索引</param>
        internal RtaIec61260Partition(IList<Measurement> measurements, Resolution resolution, Mapping mapping, ToleranceSetObject tolerance, RtaResult rtaResult, int startIndex, int endIndex) : base(measurements, mapping)
        {
            // Resolution decides only the frequency table and the thinning of tolerance values;
            // any resolution other than one-third octave is treated as octave.
            _thirdOctave = resolution == Resolution.OneThirdOctave;
            ToleranceSetObject = tolerance;
            _rtaResult = rtaResult;
            _startFrequencyIndex = startIndex;
            _endFrequencyIndex = endIndex;
            _l1Measures = EnabledMeasurements(Group.L1);
            _l2Measures = EnabledMeasurements(Group.L2);
        }
    }
}
