/*
 * Builds the monitoring thresholds for a C04 device from the defaults in
 * DefaultThresholdValues.ValneviaC04. Each measure gets one Threshold through the base class's
 * Add, either with the default low and high limits or with the overload that takes no limits. For
 * voltages and currents both branches pass the default limits, so those six get Lo and Hi whatever
 * IsEnabled says. Power, temperature and magnetic-field thresholds get limits only when their
 * default is enabled.
 */
using Valnevia.Swift.Model.Objects.Devices.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.Monitoring
{
  public class C04EventThresholds : EventThresholds
  {
    private ThresholdsDefaultValues _default;
    internal C04EventThresholds(ValneviaC04 device) : base(device)
    {
      // Defaults for every threshold built below.
      _default = DefaultThresholdValues.ValneviaC04;
      // Each Add registers a threshold for one measure with the base class and returns it, so the
      // public fields hold the registered instances.
      Ua = _default.Ua.IsEnabled ? Add(device.Measures.Ua, _default.Ua.Lo, _default.Ua.Hi) : Add(device.Measures.Ua, _default.Ua.Lo, _default.Ua.Hi);
      Ub = _default.Ub.IsEnabled ? Add(device.Measures.Ub, _default.Ub.Lo, _default.Ub.Hi) : Add(device.Measures.Ub, _default.Ub.Lo, _default.Ub.Hi);
      Uc = _default.Uc.IsEnabled ? Add(device.Measures.Uc, _default.Uc.Lo, _default.Uc.Hi) : Add(device.Measures.Uc, _default.Uc.Lo, _default.Uc.Hi);

      // A disabled default uses the overload without limits, so the threshold is registered but
      // has no range set here.
      PowerPEInstant = _default.PowerPEInstant.IsEnabled ? Add(device.Measures.PowerPEInstant, _default.PowerPEInstant.Lo, _default.PowerPEInstant.Hi) : Add(device.Measures.PowerPEInstant);
      PowerPEaInstant = _default.PowerPEaInstant.IsEnabled ? Add(device.Measures.PowerPEaInstant, _default.PowerPEaInstant.Lo, _default.PowerPEaInstant.Hi) : Add(device.Measures.PowerPEaInstant);
      PowerPEbInstant = _default.PowerPEbInstant.IsEnabled ? Add(device.Measures.PowerPEbInstant, _default.PowerPEbInstant.Lo, _default.PowerPEbInstant.Hi) : Add(device.Measures.PowerPEbInstant);
      PowerPEcInstant = _default.PowerPEcInstant.IsEnabled ? Add(device.Measures.PowerPEcInstant, _default.PowerPEcInstant.Lo, _default.PowerPEcInstant.Hi) : Add(device.Measures.PowerPEcInstant);
      Ia = _default.Ia.IsEnabled ? Add(device.Measures.Ia, _default.Ia.Lo, _default.Ia.Hi) : Add(device.Measures.Ia, _default.Ia.Lo, _default.Ia.Hi);
      Ib = _default.Ib.IsEnabled ? Add(device.Measures.Ib, _default.Ib.Lo, _default.Ib.Hi) : Add(device.Measures.Ib, _default.Ib.Lo, _default.Ib.Hi);
      Ic = _default.Ic.IsEnabled ? Add(device.Measures.Ic, _default.Ic.Lo, _default.Ic.Hi) : Add(device.Measures.Ic, _default.Ic.Lo, _default.Ic.Hi);
      T = _default.T.IsEnabled ? Add(device.Measures.T, _default.T.Lo, _default.T.Hi) : Add(device.Measures.T);
      // The public field is named MagneticFieldIntensity, while the measure and its default are
      // named IntensityMagneticField.
      MagneticFieldIntensity = _default.IntensityMagneticField.IsEnabled ? Add(device.Measures.IntensityMagneticField, _default.IntensityMagneticField.Lo, _default.IntensityMagneticField.Hi) : Add(device.Measures.IntensityMagneticField);

    }

    /// <summary>
    /// Readonly fields, assigned once in the constructor.
    /// </summary>
    public readonly Threshold Ua;
    public readonly Threshold Ub;
    public readonly Threshold Uc;
    public readonly Threshold Ia;
    public readonly Threshold Ib;
    public readonly Threshold Ic;
    public readonly Threshold PowerPEInstant;
    public readonly Threshold PowerPEaInstant;
    public readonly Threshold PowerPEbInstant;
    public readonly Threshold PowerPEcInstant;
    public readonly Threshold T;
    public readonly Threshold MagneticFieldIntensity;
  }

}
