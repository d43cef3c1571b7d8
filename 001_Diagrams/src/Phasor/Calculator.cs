/*
 * Turns up to twelve per-phase measures into diagram outputs: three U values, three current angles
 * computed from each phase's P and Q pair, and three current factors scaled against the largest
 * current. The constructor binds measures to fields by their Type, subscribes to those that raise
 * property-change notifications, and then computes every output once. After that, each Value
 * change recomputes only the outputs that depend on the changed measure and raises Calculated.
 * Dispose detaches the same handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Diagrams.Phasor
{
    public class Calculator : IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// Used when all three currents are zero, so the ratio is 0/0; 1.0 equals the factor the
        /// largest current gets.
        /// </summary>
        private const double MaxIFactor = 1.0;

        /// <summary>
        /// Each field holds the last measure of its Type seen by the constructor; a Type with no
        /// match leaves its field null.
        /// </summary>
        private readonly IMeasure _pa;
        private readonly IMeasure _pb;
        private readonly IMeasure _pc;
        private readonly IMeasure _qa;
        private readonly IMeasure _qb;
        private readonly IMeasure _qc;
        private readonly IMeasure _ua;
        private readonly IMeasure _ub;
        private readonly IMeasure _uc;
        private readonly IMeasure _ia;
        private readonly IMeasure _ib;
        private readonly IMeasure _ic;

        #endregion

        #region Private methods

        /// <summary>
        /// With changed null, every output is recomputed; otherwise only the group that depends on
        /// changed's Type is. Calculated is raised in both cases and carries changed.
        /// </summary>
        private void Calculate(IMeasure changed = null)
        {
            bool calculateAny = (changed == null);

            if(changed == null || changed != null && changed.Type == MeasureType.Ua)
            {
                Ua = _ua.ValueOrDefault();
            }
            if(calculateAny || changed != null && changed.Type == MeasureType.Ub)
            {
                Ub = _ub.ValueOrDefault();
            }
            if(calculateAny || changed != null && changed.Type == MeasureType.Uc)
            {
                Uc = _uc.ValueOrDefault();
            }
            // An angle depends on both P and Q of its phase, so a change to either one recomputes
            // the angle from the current values of the pair.
            if(calculateAny || (changed != null && (changed.Type == MeasureType.Pa || changed.Type == MeasureType.Qa)))
            {
                var p = _pa.ValueOrDefault();
                var q = _qa.ValueOrDefault();

                IaAngle = CalculateIxAngle(p, q);
            }
            if(calculateAny || changed != null && (changed.Type == MeasureType.Pb || changed.Type == MeasureType.Qb))
            {
                var p = _pb.ValueOrDefault();
                var q = _qb.ValueOrDefault();

                IbAngle = CalculateIxAngle(p, q);
            }
            if(calculateAny || changed != null && (changed.Type == MeasureType.Pc || changed.Type == MeasureType.Qc))
            {
                var p = _pc.ValueOrDefault();
                var q = _qc.ValueOrDefault();

                IcAngle = CalculateIxAngle(p, q);
            }

            // Factors are relative to the largest current, so a change to any one current alters
            // all three factors.
            if(calculateAny || changed != null && (changed.Type == MeasureType.Ia || changed.Type == MeasureType.Ib || changed.Type == MeasureType.Ic))
            {
                var ia = _ia.ValueOrDefault();
                var ib = _ib.ValueOrDefault();
                var ic = _ic.ValueOrDefault();

                IaFactor = CalculateIxFactor(ia, ia, ib, ic);
                IbFactor = CalculateIxFactor(ib, ia, ib, ic);
                IcFactor = CalculateIxFactor(ic, ia, ib, ic);
            }

            // Raised after the properties are updated; during construction no handler can be
            // attached yet.
            Calculated?.Invoke(this, new CalculatedEventArgs(changed));
        }

        /// <summary>
        /// Returns the angle of the point (p, q) in degrees; for example, p = 1, q = 1 gives 45,
        /// and p = -1, q = 0 gives 180.
        /// </summary>
        private static double CalculateIxAngle(double p, double q)
        {
            // Zero p is handled here: positive q gives 90, and zero or negative q gives -90, so p
            // = q = 0 yields -90 rather than the 0 from Atan2.
            if(p == 0.0)
            {
                return q > 0.0 ? 90.0 : -90.0;
            }

            return Math.Atan2(q, p) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Divides i by the largest of the three currents; for example, ia = 10, ib = 5, ic = 0
        /// gives factors 1.0, 0.5 and 0.
        /// </summary>
        private static double CalculateIxFactor(double i, double ia, double ib, double ic)
        {
            double max = Math.Max(ia, Math.Max(ib, ic));

            double value = i / max;
            // NaN arises when i and max are both zero (every current is zero) or when an input is
            // NaN.
            if(double.IsNaN(value))
            {
                return MaxIFactor;
            }

            return value;
        }

        /// <summary>
        /// Notifications for other properties are ignored; the sender is passed on so that
        /// Calculate can limit its work.
        /// </summary>
        private void OnMeasureValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != nameof(IMeasure.Value))
            {
                return;
            }

            Calculate((IMeasure)sender);
        }

        private void Subscribe()
        {
            Subscribe(_pa);
            Subscribe(_pb);
            Subscribe(_pc);
            Subscribe(_qa);
            Subscribe(_qb);
            Subscribe(_qc);
            Subscribe(_ua);
            Subscribe(_ub);
            Subscribe(_uc);
            Subscribe(_ia);
            Subscribe(_ib);
            Subscribe(_ic);
        }

        /// <summary>
        /// Null fields and measures without INotifyPropertyChanged are skipped; their values are
        /// still read during full or related recalculations.
        /// </summary>
        private void Subscribe(IMeasure measure)
        {
            if(!(measure is INotifyPropertyChanged changed))
            {
                return;
            }

            changed.PropertyChanged += OnMeasureValueChanged;
        }

        /// <summary>
        /// Mirrors Subscribe field by field, so Dispose removes exactly the handlers that were
        /// added.
        /// </summary>
        private void Unsubscribe()
        {
            Unsubscribe(_pa);
            Unsubscribe(_pb);
            Unsubscribe(_pc);
            Unsubscribe(_qa);
            Unsubscribe(_qb);
            Unsubscribe(_qc);
            Unsubscribe(_ua);
            Unsubscribe(_ub);
            Unsubscribe(_uc);
            Unsubscribe(_ia);
            Unsubscribe(_ib);
            Unsubscribe(_ic);
        }

        private void Unsubscribe(IMeasure measure)
        {
            if(!(measure is INotifyPropertyChanged changed))
            {
                return;
            }

            changed.PropertyChanged -= OnMeasureValueChanged;
        }

        #endregion

        #region Constructors

        public Calculator(IEnumerable<IMeasure> measures)
        {
            // Null entries are skipped, types outside the twelve handled here are ignored, and a
            // repeated Type replaces the earlier measure.
            foreach(var measure in measures)
            {
                if(measure == null)
                {
                    continue;
                }

                switch(measure.Type)
                {
                    case MeasureType.Pa:
                        _pa = measure;
                        break;
                    case MeasureType.Pb:
                        _pb = measure;
                        break;
                    case MeasureType.Pc:
                        _pc = measure;
                        break;
                    case MeasureType.Qa:
                        _qa = measure;
                        break;
                    case MeasureType.Qb:
                        _qb = measure;
                        break;
                    case MeasureType.Qc:
                        _qc = measure;
                        break;
                    case MeasureType.Ua:
                        _ua = measure;
                        break;
                    case MeasureType.Ub:
                        _ub = measure;
                        break;
                    case MeasureType.Uc:
                        _uc = measure;
                        break;
                    case MeasureType.Ia:
                        _ia = measure;
                        break;
                    case MeasureType.Ib:
                        _ib = measure;
                        break;
                    case MeasureType.Ic:
                        _ic = measure;
                        break;
                }
            }

            // Subscription runs after the loop, so a measure replaced by a later duplicate is
            // never subscribed; the full Calculate then fills every output.
            Subscribe();

            Calculate();
        }

        #endregion

        #region Public methods and properties

        public double Ua { get; private set; }
        public double Ub { get; private set; }
        public double Uc { get; private set; }
        public double IaAngle { get; private set; }
        public double IbAngle { get; private set; }
        public double IcAngle { get; private set; }
        public double IaFactor { get; private set; }
        public double IbFactor { get; private set; }
        public double IcFactor { get; private set; }
        public event EventHandler<CalculatedEventArgs> Calculated;

        public void Dispose()
        {
            Unsubscribe();
        }

        #endregion
    }
}
