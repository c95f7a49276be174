/*
 * Evaluates process-noise spectra against a GB50526 curve type. The constructor keeps the enabled
 * L1 (source on) and L2 (background) spectra, and Calculate drives the rest. Calculate averages
 * each group with AggregateDiv20 and finds Lmax, the largest L1 average inside the curve type's
 * evaluation band. It derives Result from the average and Lmax, and sets High to a zero line over
 * the band and Low to the matching curve. TestResults then adds ratings for spread, level and
 * leak-out attenuation, and GetResults and GetCalculations fill Results and Calculations for
 * display. When EnoughData fails, only the calculation tree is built and IsValid is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{

    /// <summary>
    /// 计算工艺噪声实时频谱分析的数据分区块类
    /// </summary>
    internal class RtaGb50526Partition : Partition
    {
        /// <summary>
        /// GB50526适用的评价曲线类型
        /// </summary>
        public static RtaUsageType[] Gb50526RtaUsageTypes = { RtaUsageType.Bus1, RtaUsageType.Bus2, RtaUsageType.Bus3, RtaUsageType.Bg1, RtaUsageType.Bg2 };

        /// <summary>
        /// 评价曲线
        /// </summary>
        private readonly Dictionary<RtaUsageType, double[]> _evaluationCurves = new Dictionary<RtaUsageType, double[]>
        {
            {RtaUsageType.Bus1, new[]{ double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, -25d, -20d, -15d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -15d, -20d, -25d, double.NaN, double.NaN }},
            {RtaUsageType.Bus2, new[]{ double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, -27d, -22d, -17d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -17d, -22d, -27d, double.NaN, double.NaN, double.NaN, double.NaN }},
            {RtaUsageType.Bus3, new[]{ double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, -14d, -14d, -14d, -14d, -14d, -14d, -14d, -14d, -14d, -14d, -14d, -14d, -14d, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN }},
            {RtaUsageType.Bg1, new[]{ double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, -25d, -20d, -15d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -10d, -15d, -20d, -25d, double.NaN, double.NaN }},
            {RtaUsageType.Bg2, new[]{ double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, -27d, -22d, -17d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -12d, -17d, -22d, -27d, double.NaN, double.NaN, double.NaN, double.NaN }},
        };

        /// <summary>
        /// 评价曲线的类型
        /// </summary>
        private readonly RtaUsageType _usageType;

        /// <summary>
        /// 噪声源开启与频谱分析测量点之间的关联关系
        /// </summary>
        private readonly List<double[]> _l1Measures;

        /// <summary>
        /// 背景噪声与频谱分析测量点之间的关联关系
        /// </summary>
        private readonly List<double[]> _l2Measures;

        /// <summary>
        /// 频谱分析结果关联的起始频率索引
        /// </summary>
        private readonly int _startFrequencyIndex;

        /// <summary>
        /// 频谱分析结果关联的终止频率索引
        /// </summary>
        private readonly int _endFrequencyIndex;

        /// <summary>
        /// 评价区间的起始频率索引
        /// </summary>
        private int _highStartIndex;

        /// <summary>
        /// 评价区间的终止频率索引
        /// </summary>
        private int _highEndIndex;

        /// <summary>
        /// 噪声源开启与频谱分析测量点之间
        /// </summary>
        protected List<double[]> L1
        { get { return _l1Measures; } }

        /// <summary>
        /// 背景噪声与频谱分析测量点之间
        /// </summary>
        protected List<double[]> L2
        { get { return _l2Measures; } }

        /// <summary>
        /// 噪声源开启与频谱分析测量点之间的平均值
        /// </summary>
        internal double[] AvgL1;
        /// <summary>
        /// 背景噪声与频谱分析测量点之间的平均值
        /// </summary>
        internal double[] AvgL2;
        /// <summary>
        /// 噪声源开启下的平均频谱相对于Lmax的差值
        /// </summary>
        internal double[] Result;
        /// <summary>
        /// 噪声源开启下的平均频谱在评价频段内的最大值
        /// </summary>
        internal double Lmax;

        /// <summary>
        /// 初始化工艺噪声分区块
        /// </summary>
        /// <param name="measurements">测量数据</param>
        /// <param name="map">映射关系</param>
        /// <param name="usage">评价曲线的类型</param>
        /// <param name="startIndex">频谱分析结果关联的起始频率</param>
        /// <param name="endIndex">频谱分析结果关联的终止频率</param>
        internal RtaGb50526Partition(IList<Measurement> measurements, Mapping map, RtaUsageType usage, int startIndex, int endIndex) : base(measurements, map)
        {
            _usageType = usage;
            _startFrequencyIndex = startIndex;
            _endFrequencyIndex = endIndex;
            // L1 and L2 expose these two lists; EnoughData decides from their counts whether
            // Calculate can run, and TestResults reads them spectrum by spectrum.
            _l1Measures = EnabledMeasurements(Group.L1);
            _l2Measures = EnabledMeasurements(Group.L2);
        }

        /// <summary>
        ///  检查数据分区内是否存在计算所需的数据集
        /// </summary>
        protected override bool EnoughData()
        {
            // With no measurements at all, nothing is flagged as missing and the partition is
            // simply reported as not having enough data.
            if (Measurements.Count == 0)
            {
                return false;
            }

            if (L1.Count == 0)
            {
                Missing = new Block(Group.L1, 0);
            }

            // When both groups are empty this assignment runs last, so Missing ends up naming L2.
            if (L2.Count == 0)
            {
                Missing = new Block(Group.L2, 0);
            }

            // Only L1 is required; an empty L2 is reported through Missing but still lets
            // Calculate run, and TestResults then skips the leak-out rating.
            return L1.Count > 0;
        }

        /// <summary>
        /// 执行计算任务，计算实时频谱平均值
        /// Result = 噪声源开启与频谱分析测量点之间（L1）所有数据计算得到的平均值 - 该平均值在评价频段内的最大值（Lmax）
        /// </summary>
        internal override void Calculate()
        {
            // On this path AvgL1 and AvgL2 are not computed, so GetCalculations builds its average
            // nodes from the fields' current values, and no results or ratings are added.
            if (!EnoughData()) { IsValid = false; GetCalculations(); return; }

            AvgL1 = AggregateDiv20(L1);
            // The band limits depend only on the usage type and cover exactly the non-NaN span of
            // that type's curve in _evaluationCurves: 11 to 33 for Bus1/Bg1, 13 to 31 for Bus2/Bg2
            // and 16 to 28 for Bus3. Any other type throws ArgumentOutOfRangeException here; for
            // Bus3 the Skip/Take below covers 28 - 16 + 1 = 13 values.
            _highStartIndex = CalculateHighValue();
            _highEndIndex = CalculateLowValue();
            // Lmax is the maximum of the L1 average over the evaluation band of the curve type,
            // for example indices 13 to 31 for Bus2/Bg2.
            Lmax = AvgL1.Skip(_highStartIndex).Take(_highEndIndex - _highStartIndex + 1).Max();
            // Result depends on Lmax, so it must come after the band maximum is known; Lmax is a
            // single number shared by every index.
            Result = D(AvgL1, Lmax);

            // AvgL2 is computed even when L2 is empty, since EnoughData only requires L1; it feeds
            // GetResults and GetL2Calculations but not Lmax or Result.
            AvgL2 = AggregateDiv20(L2);
            // High is sized like AvgL1, with 0 inside the evaluation band and NaN outside it, so
            // it lines up index by index with Result and with Low.
            High = new double[AvgL1.Length];
            for (int i = 0; i < AvgL1.Length; i++)
            {
                High[i] = i >= _highStartIndex && i <= _highEndIndex ? 0d : double.NaN;
            }
            // Low's non-NaN entries cover the same indices as High's zeros; for Bus1/Bg1, for
            // example, they run -25, -20, -15 at each edge and -10 in between.
            Low = _evaluationCurves[_usageType];
            // TestResults works from the individual L1 and L2 spectra rather than AvgL1 or AvgL2,
            // and it appends its ratings to RatingValues before GetResults adds the result curves.
            TestResults();

            GetResults();
            GetCalculations();
        }

        /// <summary>
        /// 试验结果
        /// </summary>
        private void TestResults()
        {
            // Each enabled L1 spectrum becomes one single value from AggregateResult over the
            // inclusive start-to-end index range. L1 is non-empty here because Calculate only
            // reaches this after EnoughData succeeded, so Max and Min below never see an empty
            // array.
            double[] aAvg1 = new double[L1?.Count ?? 0];
            double[] aAvg1Pow10 = new double[L1?.Count ?? 0];
            for (int i1 = 0; i1 < L1.Count; i1++)
            {
                aAvg1[i1] = AggregateResult(L1[i1], _startFrequencyIndex, _endFrequencyIndex);
                aAvg1Pow10[i1] = Pow10Div10(aAvg1[i1]);
            }

            // A threshold of 0 means the rating shows only the value, with no Passed or Note; for
            // Difference this is the case for Bus3.
            int maxMinDiff = Threshold(Criterion.Difference);
            bool showMaxMinDiff = maxMinDiff != 0;
            // The spread across measurement points is rounded to one decimal before the
            // comparison. For example, point values 88.24 and 96.31 give 8.07, which rounds to 8.1
            // and passes both the Bus1/Bg1 limit of 10 and the Bus2/Bg2 limit of 12.
            double maxMinDiffNumber = aAvg1.Max() - aAvg1.Min();
            maxMinDiffNumber = Math.Round(maxMinDiffNumber, 1);
            string maxMinDiffText = string.Format(Resources.Text_MaxMinusMinNoHz, "LZeq", maxMinDiffNumber.ToString("0.0"));
            bool maxMinDiffPass = maxMinDiffNumber <= maxMinDiff;
            string maxMinDiffJudgeText = $"{(maxMinDiffPass ? Resources.Text_Passed : Resources.Text_Failed)} (<= {maxMinDiff})";

            var val1 = new RatingValue { Value = maxMinDiffText };
            if (showMaxMinDiff)
            {
                val1 = new RatingValue
                {
                    Value = maxMinDiffText,
                    Passed = maxMinDiffPass,
                    Note = maxMinDiffJudgeText
                };
            }

            RatingValues.Add(new RatingValues(Resources.Text_SoundFieldIrregularity, new List<RatingValue> { val1 }));


            int laThreshold = Threshold(Criterion.La);
            bool showLaThreshold = laThreshold != 0;
            // The L1 single values, after Pow10Div10, are summed and passed with their count to
            // TenLog10. The rounded figure is a lower limit: at least 83 for Bus1/Bus2 and at
            // least 80 for Bg1/Bg2.
            double laNumber = TenLog10(aAvg1Pow10.Sum(), aAvg1Pow10.Length);
            laNumber = Math.Round(laNumber, 1);
            string laText = string.Format(Resources.Text_La, laNumber.ToString("0.0"));
            bool laPass = laNumber >= laThreshold;
            string laJudgeText = $"{(laPass ? Resources.Text_Passed : Resources.Text_Failed)} (>= {laThreshold.ToString()})";
            
            var val2 = new RatingValue { Value = laText };
            if (showLaThreshold)
            {
                val2 = new RatingValue
                {
                    Value = laText,
                    Passed = laPass,
                    Note = laJudgeText
                };
            }
            RatingValues.Add(new RatingValues(Resources.Text_EnsuredSoundPressureLevel, new List<RatingValue> { val2 }));


            // The leak-out rating is added only when background spectra exist, so RatingValues
            // receives two or three entries depending on L2.
            if (L2.Any())
            {
                double[] aAvg2 = new double[L2?.Count ?? 0];
                for (int i2 = 0; i2 < L2.Count; i2++)
                {
                    aAvg2[i2] = AggregateResult(L2[i2], _startFrequencyIndex, _endFrequencyIndex);
                }

                int liThreshold = Threshold(Criterion.Li);
                bool showLiThreshold = liThreshold != 0;
                // The figure is the absolute gap between the largest L2 single value and the
                // rounded La value. For example, La 85.0 with L2 values 68.3 and 70.4 gives |70.4
                // - 85.0| = 14.6, which fails the Bus1/Bg1 limit of 15 but passes the Bus2/Bg2
                // limit of 12.
                double liNumber = aAvg2.Any() ? Math.Round(Math.Abs(aAvg2.Max() - laNumber), 1) : 0;
                string liText = string.Format(Resources.Text_Li, liNumber.ToString("0.0"));
                bool liPass = liNumber >= liThreshold;
                string liJudgeText = $"{(liPass ? Resources.Text_Passed : Resources.Text_Failed)} (>= {liThreshold.ToString()})";
            
                var val3 = new RatingValue { Value = liText };
                if (showLiThreshold)
                {
                    val3 = new RatingValue
                    {
                        Value = liText,
                        Passed = liPass,
                        Note = liJudgeText
                    };
                }
                RatingValues.Add(new RatingValues(Resources.Text_LeakOutAcousticAttenuation,
                    new List<RatingValue> { val3 }));
            }
        }

        /// <summary>
        /// 生成结果对象，备后期显示计算结果
        /// </summary>
        private void GetResults()
        {
            // Results gets four entries in a fixed order: L1 average, an empty slot, L2 average,
            // then Result. A null is added for any array not computed, so each entry keeps its
            // position.
            Results.Add(AvgL1 == null ? null : new Calculation(CalculationType.RTA, new Block(Group.L1, 0), "dB", AvgL1, Mapping, false, null));
            Results.Add(null);
            Results.Add(AvgL2 == null ? null : new Calculation(CalculationType.RTA, new Block(Group.L2, 0), "dB", AvgL2, Mapping, false, null));
            Results.Add(Result == null ? null : new Calculation(CalculationType.RTA, new Block(Group.Result, 0), "dB", Result, Mapping, true, null));
        }

        /// <summary>
        /// 生成计算对象，备后期显示计算结果
        /// </summary>
        private void GetCalculations()
        {
            // This runs on both the valid and the invalid path of Calculate, so the measurement
            // tree is built even when no results were produced.
            GetL1Calculations();
            GetL2Calculations();
        }

        /// <summary>
        /// 判断阈值
        /// </summary>
        private int Threshold(Criterion criterion)
        {
            // La is resolved first because its limit depends only on the Bus or Bg variant. Bus3
            // falls through to the switch below, where every criterion yields 0.
            if (criterion == Criterion.La)
            {
                if (_usageType == RtaUsageType.Bus1 || _usageType == RtaUsageType.Bus2)
                {
                    return 83;
                }
                else if (_usageType == RtaUsageType.Bg1 || _usageType == RtaUsageType.Bg2)
                {
                    return 80;
                }
            }

            switch (_usageType)
            {
                case RtaUsageType.Bus1:
                case RtaUsageType.Bg1:
                    switch (criterion)
                    {
                        case Criterion.Difference: return 10;
                        case Criterion.Li: return 15;
                        case Criterion.La: return 0;
                        default: return 0;
                    }
                case RtaUsageType.Bus2:
                case RtaUsageType.Bg2:
                    switch (criterion)
                    {
                        case Criterion.Difference: return 12;
                        case Criterion.Li: return 12;
                        case Criterion.La: return 0;
                        default: return 0;
                    }
                case RtaUsageType.Bus3:
                    return 0;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// 取得评价区间的起始频率索引
        /// </summary>
        private int CalculateHighValue()
        {
            // This is the inclusive start of the evaluation band; together with CalculateLowValue
            // it sets the range used for Lmax and High.
            switch (_usageType)
            {
                case RtaUsageType.Bus1:
                case RtaUsageType.Bg1: return 11;
                case RtaUsageType.Bus2:
                case RtaUsageType.Bg2: return 13;
                case RtaUsageType.Bus3: return 16;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// 取得评价区间的终止频率索引
        /// </summary>
        private int CalculateLowValue()
        {
            // This is the inclusive band end. The band spans 23 indices for Bus1/Bg1, 19 for
            // Bus2/Bg2 and 13 for Bus3.
            switch (_usageType)
            {
                case RtaUsageType.Bus1:
                case RtaUsageType.Bg1: return 33;
                case RtaUsageType.Bus2:
                case RtaUsageType.Bg2: return 31;
                case RtaUsageType.Bus3: return 28;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// 噪声源开启与频谱分析测量点之间的计算对象
        /// </summary>
        protected void GetL1Calculations()
        {
            // Children come from EvenDisabledMeasurements, a different call from the
            // EnabledMeasurements list that produced AvgL1; if it returns nothing, no L1 node is
            // added.
            var tp = EvenDisabledMeasurements(Group.L1);
            if (!tp.Any()) return;
            var r = new Calculation(CalculationType.Average, new Block(Group.L1, 0), "dB", AvgL1, Mapping, true, null);
            Calculations.Add(r);
            r.Children.AddRange(tp);
        }

        /// <summary>
        /// 背景噪声 
        /// </summary>
        protected void GetL2Calculations()
        {
            // This mirrors GetL1Calculations for the background group, attaching AvgL2 as the
            // node's values.
            var tp = EvenDisabledMeasurements(Group.L2);
            if (!tp.Any()) return;
            var r = new Calculation(CalculationType.Average, new Block(Group.L2, 0), "dB", AvgL2, Mapping, true, null);
            Calculations.Add(r);
            r.Children.AddRange(tp);
        }

        #region Params
        /// <summary>
        /// 指定用于计算的固定值
        /// </summary>
        enum Criterion { Difference, La, Li }
        #endregion
    }
}
