/*
 * Builds the partition object for a chosen standard family from one long set of room, specimen,
 * climate and result inputs. The factory method first converts imperial lengths, areas, volumes
 * and temperatures to metric. It then switches on the standard family and gives each partition
 * constructor only the subset of inputs it takes; the remaining arguments are ignored for that
 * family. Several families share one partition type, and a family not listed throws.
 */
namespace TordeZo.RoomAcoustics.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class PartitionFactory
    {
        /// <summary>
        /// Values must arrive in the units named by unit. After the Imperial branch, all geometry
        /// reaches the partitions in metric. The index arguments are forwarded as given.
        /// </summary>
        internal static Partition CreatePartition(StandardFamily standardFamily,
            List<Measurement> measurements,
            Resolution resolution,
            double roomVolume,
            double roomSurface,
            RoomGeometry roomGeometry,
            double floorArea,
            double wallArea,
            double ceilingArea,
            SpecimenType specimenType,
            double specimenArea,
            Weighting weighting,
            double t1Temperature,
            double t2Temperature,
            double t1Humidity,
            double t2Humidity,
            double t1Pressure,
            double t2Pressure,
            Unit unit,
            Mapping mapping,
            Formula formula,
            PredBasedOn predBasedOn,
            RoomCategory roomCategory,
            double roomHeight,
            Dictionary<Person, int> persons,
            ToleranceSetObject toleranceSetObject,
            IList<SoundAbsorptionObject> soundAbsorptionObjects,
            RtaResult iec61260RtaResult,
            Rt60Result rt60Result,
            RtaUsageType usageType,
            int singleValueMinIndex,
            int singleValueMaxIndex,
            int minFrequencyIndex,
            int maxFrequencyIndex)
        {
            // Only Imperial triggers conversion. For any other unit value, the inputs reach the
            // partitions exactly as given.
            if (unit == Unit.Imperial)
            {
                // 0.3048 is metres per foot, and volume scales by its cube, so 1000 ft³ becomes
                // about 28.32 m³.
                roomVolume *= Math.Pow(0.3048, 3);
                // Surfaces scale by the square of the factor: 100 ft² becomes about 9.29 m².
                roomSurface *= Math.Pow(0.3048, 2);
                // Height is a plain length and takes the factor once: 10 ft becomes 3.048 m.
                roomHeight *= 0.3048;
                // The floor, wall and ceiling areas scale the same way.
                floorArea *= Math.Pow(0.3048, 2);
                wallArea *= Math.Pow(0.3048, 2);
                ceilingArea *= Math.Pow(0.3048, 2);
                // The specimen area is an area too, so it is squared like the room surfaces.
                specimenArea *= Math.Pow(0.3048, 2);
                // The parameter is rebound to a new list built with the copy constructor, so the
                // caller's list itself is not changed in place. Objects whose Location is
                // SingleObject keep their Surface unscaled; every other location is converted like
                // an area.
                soundAbsorptionObjects = soundAbsorptionObjects.Select(x => new SoundAbsorptionObject(x)
                {
                    Surface = x.Location != Locations.SingleObject ? x.Surface * Math.Pow(0.3048, 2) : x.Surface
                }).ToList();
                // Only the two temperatures are converted here. Humidity and pressure pass on
                // untouched.
                t1Temperature = Units.TemperatureConverter(unit, Unit.Metric, t1Temperature);
                t2Temperature = Units.TemperatureConverter(unit, Unit.Metric, t2Temperature);
            }

            // Each case forwards a different subset of the arguments, so adding an input to a
            // partition means changing only its own case.
            switch (standardFamily)
            {
                case StandardFamily.Rt60Iso3382:
                case StandardFamily.Rt60Iso33821:
                    // Iso3382 variants get resolution, tolerance set and location areas, but
                    // no room category or persons.
                    return new Rt60Iso3382Partition(measurements,
                        resolution,
                        roomVolume,
                        roomSurface,
                        roomGeometry,
                        floorArea,
                        wallArea,
                        ceilingArea,
                        mapping,
                        formula,
                        predBasedOn,
                        toleranceSetObject,
                        soundAbsorptionObjects,
                        rt60Result,
                        singleValueMinIndex,
                        singleValueMaxIndex,
                        minFrequencyIndex,
                        maxFrequencyIndex);

                case StandardFamily.Rt60Din18041:
                case StandardFamily.Rt60Asra37:
                case StandardFamily.Rt60OeNormB81153:
                    // Room category, persons and roomHeight are used only by this group of standards.
                    return new Rt60Din18041Partition(measurements,
                        roomVolume,
                        roomSurface,
                        roomHeight,
                        roomGeometry,
                        floorArea,
                        wallArea,
                        ceilingArea,
                        mapping,
                        formula,
                        predBasedOn,
                        roomCategory,
                        persons,
                        soundAbsorptionObjects,
                        rt60Result,
                        singleValueMinIndex,
                        singleValueMaxIndex,
                        minFrequencyIndex,
                        maxFrequencyIndex);

                case StandardFamily.RtaIec61260:
                    // This partition takes the single-value index range but not the min and max
                    // frequency indices.
                    return new RtaIec61260Partition(measurements, resolution, mapping, toleranceSetObject, iec61260RtaResult, singleValueMinIndex, singleValueMaxIndex);

                case StandardFamily.RtaGb50526:
                    return new RtaGb50526Partition(measurements, mapping, usageType, singleValueMinIndex, singleValueMaxIndex);

                case StandardFamily.RtaGb50371:
                    // This partition gets no single-value frequency range, unlike RtaGb50526.
                    return new RtaGb50371Partition(measurements, mapping, usageType);

                case StandardFamily.RtaIsoR1996:
                case StandardFamily.RtaAnsiAsaNc:
                case StandardFamily.RtaAnsiAsaRnc:
                case StandardFamily.RtaDin15996:
                    // Four noise-curve families share this type, and it receives standardFamily
                    // itself to tell them apart. It takes the frequency range and the weighting
                    // but no single-value range.
                    return new RtaNoiseCurvesPartition(measurements,
                        resolution,
                        mapping,
                        toleranceSetObject,
                        standardFamily,
                        iec61260RtaResult,
                        weighting,
                        minFrequencyIndex,
                        maxFrequencyIndex);

                case StandardFamily.Rt60Iso354:
                case StandardFamily.Rt60AstmC423:
                    // Only the sound absorption standards take the T1 and T2 climate values;
                    // these stay in the units the caller gave, apart from the conversions above.
                    return new Rt60SoundAbsorptionPartition(measurements,
                        roomVolume,
                        specimenType,
                        specimenArea,
                        t1Temperature,
                        t2Temperature,
                        t1Humidity,
                        t2Humidity,
                        t1Pressure,
                        t2Pressure,
                        mapping,
                        standardFamily);

                // Any family without a case, including a newly added enum member, throws here, so
                // a new family needs its own case.
                default:
                    throw new ArgumentOutOfRangeException(nameof(standardFamily), standardFamily, null);
            }
        }
    }
}
