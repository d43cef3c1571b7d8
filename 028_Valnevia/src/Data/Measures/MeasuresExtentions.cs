/*
 * Converts between two quality models for measured values and maps each MeasureType to the
 * numbers, labels, tariffs and phases other code needs. ToStatus goes from the CIM Quality to the
 * local Validity. ToCimQuality goes the other way, getting the inner code from
 * GetQualityInternalFromValidity. ToTarifedEnergy and ToTarif form a pair: the first picks a
 * tariff variant of a base energy type, and the second reads the tariff number back out of a type.
 * The imbalance helpers hand their work to ImbalanceTypesLinks, and IsPercentage is built on one
 * of them; the other members are plain switch tables that keep no state, so they can be called in
 * any order.
 */
using System;
using Valnevia.Data.Measures.CIM;
using Valnevia.Data.Space;
using Quality = Valnevia.Data.Measures.CIM.Quality;
using Valnevia.Measures.Limits;
using Valnevia.Utils.Extensions;

namespace Valnevia.Data.Measures
{
	/// <summary>
	/// Holds only static extension methods and no fields, so each result depends on the argument
	/// alone, apart from the calls into ImbalanceTypesLinks and the description extension.
	/// </summary>
	public static class MeasuresExtentions
	{
		/// <summary>
		/// Tests the quality's flags in a fixed priority order and returns at the first match, so
		/// the order of the if blocks is itself the rule. For example, a quality flagged both
		/// Partial and Damaged comes out as Partial. Comparisons against the CIM validity code name
		/// CIM.Validity in full, since the Validity returned here is the local status type. A
		/// quality that passes none of the tests raises ArgumentException instead of getting a
		/// fallback status.
		/// </summary>
		public static Validity ToStatus(this Quality quality)
		{
			// A validity code of zero counts as Ok even when the Ok flag is clear. Because this
			// test runs first, a zero code beats every flag checked below: a quality with code 0
			// and the Damaged flag set still yields Validity.Ok.
			if (quality.Ok || quality.Validity == 0)
			{
				// Ok is the only status reachable through a zero code, so it is also the result
				// for a quality whose code was never set to anything else.
				return Validity.Ok;
			}
			// Partial, NotAllData and NoData are recognised by their flags only; no CIM validity
			// code leads to any of these three.
			if (quality.Partial)
			{
				return Validity.Partial;
			}
			// Reached only when neither Ok nor Partial matched, so a quality flagged both Partial
			// and NotAllData never gets here.
			if (quality.NotAllData)
			{
				return Validity.NotAllData;
			}
			// NoData ranks below NotAllData, so a quality carrying both flags is reported as
			// NotAllData.
			if (quality.NoData)
			{
				return Validity.NoData;
			}
			// Default is recognised either by its flag or by a Defaulted source. ToCimQuality
			// writes that same source for Validity.Default, so a quality built there for Default
			// can be matched here by its source.
			if (quality.Default || quality.Source == SourceScada.Defaulted)
			{
				return Validity.Default;
			}
			// A QUESTIONABLE CIM code is treated as Substituted. This test comes before the
			// INVALID one, so the two codes stay separate statuses.
			if (quality.Substituted || quality.Validity == CIM.Validity.QUESTIONABLE)
			{
				return Validity.Substituted;
			}
			// Damaged is the last recognised case; an INVALID code lands here only when no earlier
			// flag or code matched.
			if (quality.Damaged || quality.Validity == CIM.Validity.INVALID)
			{
				return Validity.Damaged;
			}

			// Reached when no flag is set and the code is neither zero, QUESTIONABLE nor INVALID;
			// the message includes the quality's string form.
			throw new ArgumentException($"Невозможно сконвертировать CIM.Quality={quality} в Validity");
		}

		/// <summary>
		/// Builds a CIM quality from a local status. The inner code comes from
		/// GetQualityInternalFromValidity, so this method throws for exactly the values that method
		/// rejects. The source is Defaulted for Validity.Default and CalculatedWithAnalog for every
		/// other status; for example, Validity.Partial gives QualityInternal.Partial with
		/// CalculatedWithAnalog.
		/// </summary>
		public static Quality ToCimQuality(this Validity validity)
		{
			// The source is picked from the status alone, so no other information about where the
			// value came from is carried into the CIM quality.
			return new Quality(validity.GetQualityInternalFromValidity(), validity == Validity.Default ? SourceScada.Defaulted : SourceScada.CalculatedWithAnalog);
		}

		/// <summary>
		/// Maps each of the seven local statuses one to one onto the QualityInternal member of the
		/// same name. Any other value, such as an integer cast to Validity, reaches the default
		/// branch and throws ArgumentException. Because ToCimQuality depends on this switch, a
		/// status missing here also makes ToCimQuality throw.
		/// </summary>
		public static QualityInternal GetQualityInternalFromValidity(this Validity validity)
		{
			switch (validity)
			{
				case Validity.Ok:
					// Names match on both sides, so the mapping keeps meaning unchanged and only
					// changes the type.
					return QualityInternal.Ok;
				case Validity.Partial:
					return QualityInternal.Partial;
				case Validity.NotAllData:
					return QualityInternal.NotAllData;
				case Validity.Damaged:
					return QualityInternal.Damaged;
				case Validity.NoData:
					return QualityInternal.NoData;
				case Validity.Substituted:
					return QualityInternal.Substituted;
				case Validity.Default:
					return QualityInternal.Default;
				default:
					throw new ArgumentException($"Сбой при конвертации Validity => Cim.QualityInternal. Неизвестный тип Validity = {validity}");
			}
		}

		/// <summary>
		/// Returns a numeric id for the four base energy types: 1 to 4 in the order PEEnergy,
		/// PIEnergy, QEEnergy, QIEnergy. Tariff, per-phase and every other type throw
		/// ArgumentException naming the parameter, so callers must pass one of these four.
		/// </summary>
		public static int ToOldTypeId(this MeasureType type)
		{
			switch (type)
			{
				case MeasureType.PEEnergy:
					// The ids start at 1, so zero and negative numbers never come out of this
					// method.
					return 1;
				case MeasureType.PIEnergy:
					return 2;
				case MeasureType.QEEnergy:
					return 3;
				case MeasureType.QIEnergy:
					return 4;
			}

			throw new ArgumentException($"Не поддерживаемый тип измерения {type}", nameof(type));
		}

		/// <summary>
		/// Selects the tariff variant of one of the four base energy types. Tarif 0 returns the
		/// base type itself, and 1 to 4 return the variant with that suffix; for example, QEEnergy
		/// with 3 gives QEEnergy3. The outer switch is on the type, so a type that is already
		/// tariffed or per-phase throws ArgumentOutOfRangeException naming type, even with tarif 0.
		/// ToTarif reads the number back, so ToTarif(ToTarifedEnergy(t, n)) equals n for every pair
		/// accepted here.
		/// </summary>
		public static MeasureType ToTarifedEnergy(this MeasureType type, int tarif)
		{
			switch (type)
			{
				// Each base type has its own inner switch with the same five cases, so all four
				// branches must change together when the tariff range changes.
				case MeasureType.PEEnergy:
					switch (tarif)
					{
						// Tarif 0 means no tariff split, so the base type comes back unchanged.
						case 0:
							return MeasureType.PEEnergy;
						case 1:
							return MeasureType.PEEnergy1;
						case 2:
							return MeasureType.PEEnergy2;
						case 3:
							return MeasureType.PEEnergy3;
						case 4:
							return MeasureType.PEEnergy4;
						// A tarif that is negative or above 4 is rejected rather than clamped, and
						// the exception names tarif, not type, so callers can tell the two
						// failures apart.
						default:
							throw new ArgumentOutOfRangeException(nameof(tarif));
					}
				// Same mapping for the PI family; for example, tarif 4 gives PIEnergy4.
				case MeasureType.PIEnergy:
					switch (tarif)
					{
						case 0:
							return MeasureType.PIEnergy;
						case 1:
							return MeasureType.PIEnergy1;
						case 2:
							return MeasureType.PIEnergy2;
						case 3:
							return MeasureType.PIEnergy3;
						case 4:
							return MeasureType.PIEnergy4;
						default:
							throw new ArgumentOutOfRangeException(nameof(tarif));
					}
				// Same mapping for the QE family.
				case MeasureType.QEEnergy:
					switch (tarif)
					{
						case 0:
							return MeasureType.QEEnergy;
						case 1:
							return MeasureType.QEEnergy1;
						case 2:
							return MeasureType.QEEnergy2;
						case 3:
							return MeasureType.QEEnergy3;
						case 4:
							return MeasureType.QEEnergy4;
						default:
							throw new ArgumentOutOfRangeException(nameof(tarif));
					}
				// Same mapping for the QI family.
				case MeasureType.QIEnergy:
					switch (tarif)
					{
						case 0:
							return MeasureType.QIEnergy;
						case 1:
							return MeasureType.QIEnergy1;
						case 2:
							return MeasureType.QIEnergy2;
						case 3:
							return MeasureType.QIEnergy3;
						case 4:
							return MeasureType.QIEnergy4;
						default:
							throw new ArgumentOutOfRangeException(nameof(tarif));
					}
				// Only the four base types listed above reach a tariff switch; PEnergy, SEnergy
				// and their tariff variants are not handled and throw here.
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}

		/// <summary>
		/// Returns a fixed Russian display name for the four base energy types, the same set
		/// ToOldTypeId accepts. Any other type throws ArgumentException naming the parameter, so
		/// the two methods succeed and fail on exactly the same inputs.
		/// </summary>
		public static string ToOldTypeName(this MeasureType type)
		{
			switch (type)
			{
				case MeasureType.PEEnergy:
					// The four names come in pairs: the P types get one quantity word and the Q
					// types another, each followed by a direction word.
					return "Активная прямая";
				case MeasureType.PIEnergy:
					return "Активная обратная";
				case MeasureType.QEEnergy:
					return "Реактивная прямая";
				case MeasureType.QIEnergy:
					return "Реактивная обратная";
			}

			throw new ArgumentException($"Не поддерживаемый тип измерения {type}", nameof(type));
		}

		/// <summary>
		/// Returns a short display label for a measure type. Labels are built from a sign-marked
		/// quantity, then the phase, then the tariff, separated by commas; for example, PIbEnergy2
		/// gives "A-, ф. B, Т2". Some groups of types return their enum name or the description
		/// extension's text instead of a fixed string. defaultValue is used only in the default
		/// branch: a listed type never returns it, and an unlisted type returns it when it is not
		/// null and its enum name otherwise.
		/// </summary>
		public static string ShortName(this MeasureType type, string defaultValue = null)
		{
			switch (type)
			{
				// None yields an empty string rather than defaultValue or its enum name.
				case MeasureType.None:
					return string.Empty;
				// Generic measure kinds use an abbreviated word followed by a single letter, which
				// keeps them apart from the symbol-style energy labels.
				case MeasureType.AnalogMeasure:
					return "Изм. A";
				case MeasureType.PEEnergy:
					return "A+";
				case MeasureType.PIEnergy:
					return "A-";
				case MeasureType.QEEnergy:
					return "R+";
				case MeasureType.QIEnergy:
					return "R-";
				// Untariffed per-phase energy takes the base sign label and appends the phase
				// letter after a comma, e.g. QIaEnergy gives "R-, ф. A".
				case MeasureType.PEaEnergy:
					return "A+, ф. A";
				case MeasureType.PIaEnergy:
					return "A-, ф. A";
				case MeasureType.QEaEnergy:
					return "R+, ф. A";
				case MeasureType.QIaEnergy:
					return "R-, ф. A";
				case MeasureType.PEbEnergy:
					return "A+, ф. B";
				case MeasureType.PIbEnergy:
					return "A-, ф. B";
				case MeasureType.QEbEnergy:
					return "R+, ф. B";
				case MeasureType.QIbEnergy:
					return "R-, ф. B";
				case MeasureType.PEcEnergy:
					return "A+, ф. C";
				case MeasureType.PIcEnergy:
					return "A-, ф. C";
				case MeasureType.QEcEnergy:
					return "R+, ф. C";
				case MeasureType.QIcEnergy:
					return "R-, ф. C";
				// These power labels carry no sign and write the phase as a lowercase suffix; the
				// signed power types further down use + and - instead.
				case MeasureType.PPower:
					return "P";
				case MeasureType.PaPower:
					return "Pa";
				case MeasureType.PbPower:
					return "Pb";
				case MeasureType.PcPower:
					return "Pc";
				case MeasureType.QPower:
					return "Q";
				case MeasureType.QaPower:
					return "Qa";
				case MeasureType.QbPower:
					return "Qb";
				case MeasureType.QcPower:
					return "Qc";
				// The tariff 1 block starts here and includes the signless A and S totals as well
				// as the signed and per-phase types; the tariff is always the last part of the
				// label.
				case MeasureType.PEEnergy1:
					return "A+, Т1";
				case MeasureType.PIEnergy1:
					return "A-, Т1";
				case MeasureType.QEEnergy1:
					return "R+, Т1";
				case MeasureType.QIEnergy1:
					return "R-, Т1";
				case MeasureType.PEnergy1:
					return "A, Т1";
				case MeasureType.SEnergy1:
					return "S, Т1";
				case MeasureType.PEaEnergy1:
					return "A+, ф. A, Т1";
				case MeasureType.PIaEnergy1:
					return "A-, ф. A, Т1";
				case MeasureType.QEaEnergy1:
					return "R+, ф. A, Т1";
				case MeasureType.QIaEnergy1:
					return "R-, ф. A, Т1";
				case MeasureType.PEbEnergy1:
					return "A+, ф. B, Т1";
				case MeasureType.PIbEnergy1:
					return "A-, ф. B, Т1";
				case MeasureType.QEbEnergy1:
					return "R+, ф. B, Т1";
				case MeasureType.QIbEnergy1:
					return "R-, ф. B, Т1";
				case MeasureType.PEcEnergy1:
					return "A+, ф. C, Т1";
				case MeasureType.PIcEnergy1:
					return "A-, ф. C, Т1";
				case MeasureType.QEcEnergy1:
					return "R+, ф. C, Т1";
				case MeasureType.QIcEnergy1:
					return "R-, ф. C, Т1";
				// Tariff 2 repeats the tariff 1 pattern with Т2, so a new type added to one tariff
				// block usually needs matching cases in the others.
				case MeasureType.PEEnergy2:
					return "A+, Т2";
				case MeasureType.PIEnergy2:
					return "A-, Т2";
				case MeasureType.QEEnergy2:
					return "R+, Т2";
				case MeasureType.QIEnergy2:
					return "R-, Т2";
				case MeasureType.PEnergy2:
					return "A, Т2";
				case MeasureType.SEnergy2:
					return "S, Т2";
				case MeasureType.PEaEnergy2:
					return "A+, ф. A, Т2";
				case MeasureType.PIaEnergy2:
					return "A-, ф. A, Т2";
				case MeasureType.QEaEnergy2:
					return "R+, ф. A, Т2";
				case MeasureType.QIaEnergy2:
					return "R-, ф. A, Т2";
				case MeasureType.PEbEnergy2:
					return "A+, ф. B, Т2";
				case MeasureType.PIbEnergy2:
					return "A-, ф. B, Т2";
				case MeasureType.QEbEnergy2:
					return "R+, ф. B, Т2";
				case MeasureType.QIbEnergy2:
					return "R-, ф. B, Т2";
				case MeasureType.PEcEnergy2:
					return "A+, ф. C, Т2";
				case MeasureType.PIcEnergy2:
					return "A-, ф. C, Т2";
				case MeasureType.QEcEnergy2:
					return "R+, ф. C, Т2";
				case MeasureType.QIcEnergy2:
					return "R-, ф. C, Т2";
				// Tariff 3 block, same layout as tariffs 1 and 2.
				case MeasureType.PEEnergy3:
					return "A+, Т3";
				case MeasureType.PIEnergy3:
					return "A-, Т3";
				case MeasureType.QEEnergy3:
					return "R+, Т3";
				case MeasureType.QIEnergy3:
					return "R-, Т3";
				case MeasureType.PEnergy3:
					return "A, Т3";
				case MeasureType.SEnergy3:
					return "S, Т3";
				case MeasureType.PEaEnergy3:
					return "A+, ф. A, Т3";
				case MeasureType.PIaEnergy3:
					return "A-, ф. A, Т3";
				case MeasureType.QEaEnergy3:
					return "R+, ф. A, Т3";
				case MeasureType.QIaEnergy3:
					return "R-, ф. A, Т3";
				case MeasureType.PEbEnergy3:
					return "A+, ф. B, Т3";
				case MeasureType.PIbEnergy3:
					return "A-, ф. B, Т3";
				case MeasureType.QEbEnergy3:
					return "R+, ф. B, Т3";
				case MeasureType.QIbEnergy3:
					return "R-, ф. B, Т3";
				case MeasureType.PEcEnergy3:
					return "A+, ф. C, Т3";
				case MeasureType.PIcEnergy3:
					return "A-, ф. C, Т3";
				case MeasureType.QEcEnergy3:
					return "R+, ф. C, Т3";
				case MeasureType.QIcEnergy3:
					return "R-, ф. C, Т3";
				// Tariff 4 block, the last tariff that ToTarifedEnergy and ToTarif handle.
				case MeasureType.PEEnergy4:
					return "A+, Т4";
				case MeasureType.PIEnergy4:
					return "A-, Т4";
				case MeasureType.QEEnergy4:
					return "R+, Т4";
				case MeasureType.QIEnergy4:
					return "R-, Т4";
				case MeasureType.PEnergy4:
					return "A, Т4";
				case MeasureType.SEnergy4:
					return "S, Т4";
				case MeasureType.PEaEnergy4:
					return "A+, ф. A, Т4";
				case MeasureType.PIaEnergy4:
					return "A-, ф. A, Т4";
				case MeasureType.QEaEnergy4:
					return "R+, ф. A, Т4";
				case MeasureType.QIaEnergy4:
					return "R-, ф. A, Т4";
				case MeasureType.PEbEnergy4:
					return "A+, ф. B, Т4";
				case MeasureType.PIbEnergy4:
					return "A-, ф. B, Т4";
				case MeasureType.QEbEnergy4:
					return "R+, ф. B, Т4";
				case MeasureType.QIbEnergy4:
					return "R-, ф. B, Т4";
				case MeasureType.PEcEnergy4:
					return "A+, ф. C, Т4";
				case MeasureType.PIcEnergy4:
					return "A-, ф. C, Т4";
				case MeasureType.QEcEnergy4:
					return "R+, ф. C, Т4";
				case MeasureType.QIcEnergy4:
					return "R-, ф. C, Т4";
				// Signed power labels use P and Q with a + or - sign, unlike the unsigned PPower
				// and QPower labels above.
				case MeasureType.PEPower:
					return "P+";
				case MeasureType.PIPower:
					return "P-";
				case MeasureType.QEPower:
					return "Q+";
				case MeasureType.QIPower:
					return "Q-";
				// SPower shares its label "S" with SEnergy, so the label alone does not tell
				// apparent power from apparent energy.
				case MeasureType.SPower:
					return "S";
				// The cos labels are spelled in Latin letters, with the phase as a lowercase
				// suffix, rather than with the ", ф." form used for power.
				case MeasureType.CosF:
					return "CosF";
				case MeasureType.PEaPower:
					return "P+, ф. A";
				case MeasureType.PIaPower:
					return "P-, ф. A";
				case MeasureType.QEaPower:
					return "Q+, ф. A";
				case MeasureType.QIaPower:
					return "Q-, ф. A";
				case MeasureType.SaPower:
					return "S, ф. A";
				case MeasureType.CosFa:
					return "CosFa";
				case MeasureType.PEbPower:
					return "P+, ф. B";
				case MeasureType.PIbPower:
					return "P-, ф. B";
				case MeasureType.QEbPower:
					return "Q+, ф. B";
				case MeasureType.QIbPower:
					return "Q-, ф. B";
				case MeasureType.SbPower:
					return "S, ф. B";
				case MeasureType.CosFb:
					return "CosFb";
				case MeasureType.PEcPower:
					return "P+, ф. C";
				case MeasureType.PIcPower:
					return "P-, ф. C";
				case MeasureType.QEcPower:
					return "Q+, ф. C";
				case MeasureType.QIcPower:
					return "Q-, ф. C";
				case MeasureType.ScPower:
					return "S, ф. C";
				case MeasureType.CosFc:
					return "CosFc";
				// From here on, several labels are whole Russian words instead of symbols, so they
				// can be much longer than the energy labels.
				case MeasureType.F:
					return "Частота сети";
				// Phase currents and voltages use the bare symbol with the phase letter, without
				// the ", ф." part used for energy and power.
				case MeasureType.Ia:
					return "Ia";
				case MeasureType.Ua:
					return "Ua";
				case MeasureType.Ib:
					return "Ib";
				case MeasureType.Ub:
					return "Ub";
				case MeasureType.Ic:
					return "Ic";
				case MeasureType.Uc:
					return "Uc";
				case MeasureType.In:
					return "In";
				case MeasureType.Idiff:
					return "Idiff";
				case MeasureType.T:
					return "Температура";
				case MeasureType.TimeDiff:
					return "Разница времени";
				case MeasureType.PEnergy:
					return "A";
				case MeasureType.QEnergy:
					return "R";
				case MeasureType.SEnergy:
					return "S";
				// Each sign, and each sign per phase, has two imbalance labels: one ending in "%
				// небаланса" and one ending in "небаланс".
				case MeasureType.PEEnergyImbalancePercentage:
					return "A+, % небаланса";
				case MeasureType.PIEnergyImbalancePercentage:
					return "A-, % небаланса";
				case MeasureType.QEEnergyImbalancePercentage:
					return "R+, % небаланса";
				case MeasureType.QIEnergyImbalancePercentage:
					return "R-, % небаланса";
				case MeasureType.PEEnergyImbalance:
					return "A+, небаланс";
				case MeasureType.PIEnergyImbalance:
					return "A-, небаланс";
				case MeasureType.QEEnergyImbalance:
					return "R+, небаланс";
				case MeasureType.QIEnergyImbalance:
					return "R-, небаланс";
				// The per-phase imbalance labels put the phase between the sign and the imbalance
				// word, e.g. PEaEnergyImbalance gives "A+, ф. A, небаланс".
				case MeasureType.PEaEnergyImbalancePercentage:
					return "A+, ф. A, % небаланса";
				case MeasureType.PIaEnergyImbalancePercentage:
					return "A-, ф. A, % небаланса";
				case MeasureType.QEaEnergyImbalancePercentage:
					return "R+, ф. A, % небаланса";
				case MeasureType.QIaEnergyImbalancePercentage:
					return "R-, ф. A, % небаланса";
				case MeasureType.PEaEnergyImbalance:
					return "A+, ф. A, небаланс";
				case MeasureType.PIaEnergyImbalance:
					return "A-, ф. A, небаланс";
				case MeasureType.QEaEnergyImbalance:
					return "R+, ф. A, небаланс";
				case MeasureType.QIaEnergyImbalance:
					return "R-, ф. A, небаланс";
				case MeasureType.PEbEnergyImbalancePercentage:
					return "A+, ф. B, % небаланса";
				case MeasureType.PIbEnergyImbalancePercentage:
					return "A-, ф. B, % небаланса";
				case MeasureType.QEbEnergyImbalancePercentage:
					return "R+, ф. B, % небаланса";
				case MeasureType.QIbEnergyImbalancePercentage:
					return "R-, ф. B, % небаланса";
				case MeasureType.PEbEnergyImbalance:
					return "A+, ф. B, небаланс";
				case MeasureType.PIbEnergyImbalance:
					return "A-, ф. B, небаланс";
				case MeasureType.QEbEnergyImbalance:
					return "R+, ф. B, небаланс";
				case MeasureType.QIbEnergyImbalance:
					return "R-, ф. B, небаланс";
				case MeasureType.PEcEnergyImbalancePercentage:
					return "A+, ф. C, % небаланса";
				case MeasureType.PIcEnergyImbalancePercentage:
					return "A-, ф. C, % небаланса";
				case MeasureType.QEcEnergyImbalancePercentage:
					return "R+, ф. C, % небаланса";
				case MeasureType.QIcEnergyImbalancePercentage:
					return "R-, ф. C, % небаланса";
				case MeasureType.PEcEnergyImbalance:
					return "A+, ф. C, небаланс";
				case MeasureType.PIcEnergyImbalance:
					return "A-, ф. C, небаланс";
				case MeasureType.QEcEnergyImbalance:
					return "R+, ф. C, небаланс";
				case MeasureType.QIcEnergyImbalance:
					return "R-, ф. C, небаланс";
				// Signless per-phase totals use A, R and S without a sign, e.g. SbEnergy gives "S,
				// ф. B".
				case MeasureType.PaEnergy:
					return "A, ф. A";
				case MeasureType.QaEnergy:
					return "R, ф. A";
				case MeasureType.SaEnergy:
					return "S, ф. A";
				case MeasureType.PbEnergy:
					return "A, ф. B";
				case MeasureType.QbEnergy:
					return "R, ф. B";
				case MeasureType.SbEnergy:
					return "S, ф. B";
				case MeasureType.PcEnergy:
					return "A, ф. C";
				case MeasureType.QcEnergy:
					return "R, ф. C";
				case MeasureType.ScEnergy:
					return "S, ф. C";
				// PEnergyCalc is the only energy type with a word-marked label; IsEnergy and
				// ToTarif do not treat it as energy.
				case MeasureType.PEnergyCalc:
					return "А+, расчетная";
				case MeasureType.DebitLiquid:
					return "Qж,м3";
				case MeasureType.DebitLiquidTn:
					return "Qж,т";
				case MeasureType.InPressure:
					return "Pвх";
				case MeasureType.OutPressure:
					return "Pвых";
				case MeasureType.State:
					return "Сост.";
				case MeasureType.StatusRegister:
					return "Рст";
				case MeasureType.HardwareFaltRegister:
					return "Рао";
				case MeasureType.Date:
					return "Дата";
				case MeasureType.Traffic:
					return "Трафик";
				case MeasureType.ConnectionQuality:
					return "Кач. св.";
				case MeasureType.IntegralMeasure:
					return "Изм. И";
				case MeasureType.DiscreteMeasure:
					return "Изм. Д";
				case MeasureType.Worktime:
					return "Вр";
				// These types have no fixed label and show their enum member name verbatim. That
				// is the same text the default branch gives when defaultValue is null, but here
				// defaultValue is ignored.
				case MeasureType.EffPumpCalc:
				case MeasureType.EffPumpFact:
				case MeasureType.MotorShaftPower:
				case MeasureType.EffMotorOfLoad:
				case MeasureType.CalcChannel:
				case MeasureType.DensityLiquid:
					return type.ToString();
				// Line voltages use the two phase letters; ToPhase assigns each of them to its
				// first letter.
				case MeasureType.ULineAB:
					return "Uab";
				case MeasureType.ULineBC:
					return "Ubc";
				case MeasureType.ULineCA:
					return "Uca";
				// The sequence quantities that follow put a multiplier in front of the symbol, and
				// their fault variants add a bracketed word.
				case MeasureType.U_3U0:
					return "3U0";
				case MeasureType.Ikz:
					return "Iкз";
				case MeasureType.Fire:
					return "Пожар";
				case MeasureType.MotionDetection:
					return "Контроль движения";
				case MeasureType.UPowerSupply:
					return "Uибп";
				case MeasureType.I0:
					return "I0";
				case MeasureType.NumberOfOutage:
					return "Кол-во отключений";
				case MeasureType.GroundFault:
					return "ЗНЗ";
				case MeasureType.GroundFault_1st:
					return "ЗНЗ 1ст";
				case MeasureType.GroundFault_2st:
					return "ЗНЗ 2ст";
				case MeasureType.GroundFault_3st:
					return "ЗНЗ 3ст";
				case MeasureType.I0PreFault:
					return "I0 предаварийный";
				case MeasureType.IaPreFault:
					return "Ia предаварийный";
				case MeasureType.IbPreFault:
					return "Ib предаварийный";
				case MeasureType.IcPreFault:
					return "Ic предаварийный";
				case MeasureType.ControlMode:
					return "Режим управления";
				case MeasureType.TrolleyPosition:
					return "Положение ВЭ";
				case MeasureType.RepairPosition:
					return "Ремонтное положение";
				case MeasureType.ControlPosition:
					return "Контрольное положение";
				case MeasureType.WorkingPosition:
					return "Рабочее положение";
				case MeasureType.ArcFaultProtection:
					return "ЗДЗ";
				case MeasureType.AutomaticFrequencyUnloading:
					return "АЧР";
				case MeasureType.SinglephaseEarthFault:
					return "ОЗНЗ";
				case MeasureType.LogicBusProtection:
					return "ЛЗШ";
				case MeasureType.OvercurrentProtection_1st:
					return "МТЗ 1ст";
				case MeasureType.CurrentCutoff:
					return "TO";
				case MeasureType.OvercurrentProtection:
					return "МТЗ";
				case MeasureType.OvercurrentProtection_3st:
					return "МТЗ 3ст";
				case MeasureType.CurrentCutoff_2st:
					return "ТО 2ст";
				case MeasureType.CurrentCutoff_1st:
					return "ТО 1ст";
				case MeasureType.OvercurrentProtection_2st:
					return "МТЗ 2ст";
				case MeasureType.Umin:
					return "Umin";
				case MeasureType.AutomaticFrequencyUnloading_1st:
					return "AЧР 1ст";
				case MeasureType.AutomaticFrequencyUnloading_2st:
					return "AЧР 2ст";
				case MeasureType.AutomaticFrequencyUnloading_3st:
					return "AЧР 3ст";
				case MeasureType.AutomaticFrequencyUnloading_4st:
					return "AЧР 4ст";
				case MeasureType.IaOnDisconnection:
					return "Ia отключения";
				case MeasureType.IbOnDisconnection:
					return "Ib отключения";
				case MeasureType.IcOnDisconnection:
					return "Ic отключения";
				case MeasureType.OperationalVoltage:
					return "ОН";
				case MeasureType.I_3I1:
					return "3I1";
				case MeasureType.I_3I1PreFault:
					return "3I1 (предаварийный)";
				case MeasureType.I_3I1Fault:
					return "3I1 (аварийный)";
				case MeasureType.I_3I2:
					return "3I2";
				case MeasureType.I_3I2PreFault:
					return "3I2 (предаварийный)";
				case MeasureType.I_3I2Fault:
					return "3I2 (аварийный)";
				case MeasureType.U_3U0PreFault:
					return "3U0 (предаварийный)";
				case MeasureType.U_3U0Fault:
					return "3U0 (аварийный)";
				case MeasureType.U_3U1:
					return "3U1";
				case MeasureType.U_3U1PreFault:
					return "3U1 (предаварийный)";
				case MeasureType.U_3U1Fault:
					return "3U1 (аварийный)";
				case MeasureType.U_3U2:
					return "3U2";
				case MeasureType.U_3U2PreFault:
					return "3U2 (предаварийный)";
				case MeasureType.U_3U2Fault:
					return "3U2 (аварийный)";
				// Oil temperature has its own fixed label, while the related oil and well
				// quantities in the next group use the description extension.
				case MeasureType.OilTemperature:
					return "Tмасла";
				// This long group, like the smaller ones at UspdModeTurnedOn and WorktimeCorr,
				// returns whatever the description extension gives for the type, so these labels
				// are set outside this method.
				case MeasureType.DensityOil:
				case MeasureType.DebitOil:
				case MeasureType.TubingDepth:
				case MeasureType.WateringOil:
				case MeasureType.BufferPressure:
				case MeasureType.AnnularPressure:
				case MeasureType.DynamicHead:
				case MeasureType.WorkCurrent:
				case MeasureType.DiametrNKT:
				case MeasureType.SquareOfCableCrossSection:
				case MeasureType.LengthNKT:
				case MeasureType.VoltageTap:
				case MeasureType.FreqSpeed:
				case MeasureType.EnergyVNRDate:
				case MeasureType.EffDeviationByAve:
				case MeasureType.DebitGas:
				case MeasureType.TempGasIn:
				case MeasureType.TempGasOut:
				case MeasureType.PlanUreDebitLiquid:
				case MeasureType.PlanUreDebitOil:
				case MeasureType.GasDensity:
				case MeasureType.CimAnalogMeasure:
				case MeasureType.CimDiscreteMeasure:
				case MeasureType.CimIntegralAnalogMeasure:
				case MeasureType.SwitchPosition:
				case MeasureType.EnergyVNR:
				case MeasureType.EnergyVNRf:
				case MeasureType.IsOn:
				case MeasureType.IsFailure:
				case MeasureType.IsAutomaticMode:
				case MeasureType.TapPosition:
				case MeasureType.IsOperatingVoltage:
				case MeasureType.DriveReadiness:
				case MeasureType.EmergencyShutdown:
				case MeasureType.GroundInLine:
				case MeasureType.Ferroresonance:
				case MeasureType.UminProtection:
				case MeasureType.GroundFaultOnePhaseDirect:
				case MeasureType.GroundFaultOnePhaseReverse:
				case MeasureType.SwitchFaultReserveDevice:
				case MeasureType.I0Protection:
				case MeasureType.ControlCircuitsFault:
				case MeasureType.NumberOfOutageOvercurrentProtection:
				case MeasureType.NumberOfOutageGroundFault:
				case MeasureType.NumberOfFailureOutage:
				case MeasureType.BackupPower:
				case MeasureType.Heating:
				case MeasureType.AutomatBatteryPack:
				case MeasureType.AutomatPowerSupply:
				case MeasureType.UnauthorizedAccess:
				case MeasureType.LowPreasure:
				case MeasureType.Overcooling:
				case MeasureType.GasProtection:
				case MeasureType.CimLogicalMeasure:
				case MeasureType.LowOilLevel:
				case MeasureType.HighOilLevel:
				case MeasureType.NoSpringWindingPower:
				case MeasureType.SpringsAreNotCocked:
				case MeasureType.GasProtection1st:
				case MeasureType.GasProtection2st:
				case MeasureType.TransformerDifferentialProtection:
				case MeasureType.Overheating:
				case MeasureType.Overheating1st:
				case MeasureType.Overheating2st:
				case MeasureType.Overloading:
				case MeasureType.StageNumber:
				case MeasureType.CimIntegralDiscreteMeasure:
				case MeasureType.RelayPositionOn:
				case MeasureType.RelayPositionOff:
				case MeasureType.MainInput:
				case MeasureType.ReserveInput:
				case MeasureType.AvrPosition:
				case MeasureType.Warning:
				case MeasureType.ClassPhaseCurrent:
				case MeasureType.ClassPhaseVoltage:
				case MeasureType.RemoteProtection1st:
				case MeasureType.RemoteProtection2st:
				case MeasureType.RemoteProtection3st:
				case MeasureType.SomeProtectionRun:
				case MeasureType.TurnedOffBySomeProtection:
				case MeasureType.Event:
				case MeasureType.CimArtFaultProtectionNeighbor:
				case MeasureType.MinStepReached:
				case MeasureType.MaxStepReached:
				case MeasureType.ArcFaultProtectionPower:
				case MeasureType.HighPreasure:
				case MeasureType.BytesAvailable:
				case MeasureType.DiskActivity:
				case MeasureType.ExchangePagesRate:
				case MeasureType.WriteDiskActivity:
				case MeasureType.ReadDiskActivity:
				case MeasureType.DiskReadWriteSpeed:
				case MeasureType.DiskReadSpeed:
				case MeasureType.DiskWriteSpeed:
				case MeasureType.AverageDiskQueueLength:
				case MeasureType.AverageDiskReadQueueLength:
				case MeasureType.AverageDiskWriteQueueLength:
				case MeasureType.CPUUsage:
				case MeasureType.AverageDiskWriteTime:
				case MeasureType.AverageDiskReadTime:
				case MeasureType.AverageDiskExchangeTime:
				case MeasureType.AllocatedMemoryUsage:
				case MeasureType.PrivateBytes:
				case MeasureType.HandlesCount:
				case MeasureType.ThreadsCount:
				case MeasureType.PrivateWorkingSet:
				case MeasureType.WriteIOSpeed:
				case MeasureType.ReadIOSpeed:
				case MeasureType.ReadWriteIOSpeed:
				case MeasureType.ActiveEnergyLosses:
				case MeasureType.Failure:
				case MeasureType.PEEnergyCorr:
				case MeasureType.WrongPhaseOrdering:
				case MeasureType.CalculationAreaCoverOpened:
				case MeasureType.TerminalCoverOpened:
				case MeasureType.ClockBatteryLowVoltage:
				case MeasureType.MagneticFieldImpact:
				case MeasureType.RelaySwitchOffByTemperature:
				case MeasureType.RTCChipFailure:
				case MeasureType.CalculationChipFailure:
				case MeasureType.NoClockNonVolatilePower:
				case MeasureType.WrongConnectionVoltageCircuit:
				case MeasureType.PLCModuleFailure:
				case MeasureType.ZigBeeModuleFailure:
				case MeasureType.RFModuleFailure:
				case MeasureType.GSMModuleFailure:
				case MeasureType.EthernetModuleFailure:
				case MeasureType.DiskSize:
				case MeasureType.DiskFree:
				case MeasureType.RamSize:
				case MeasureType.RamFree:
				case MeasureType.PollCycleTime:
					return type.GetDescription();
				// The last turn-off and turn-on reasons are shown as three-letter abbreviations.
				case MeasureType.LastTurnOffReason:
					return "ППО";
				case MeasureType.LastTurnOnReason:
					return "ППВ";
				case MeasureType.LowOilTemp:
					return "Низкая Tмасла";
				case MeasureType.ShortCircuitDetected:
					return "Наличие КЗ";
				case MeasureType.AirTemperature:
					return "Tвозд";
				// The missing-voltage and current-without-voltage flags get per-phase labels,
				// though ToPhase returns Phase.None for all of them.
				case MeasureType.NoUa:
					return "Нет Ua";
				case MeasureType.NoUb:
					return "Нет Ub";
				case MeasureType.NoUc:
					return "Нет Uc";
				case MeasureType.IaWithoutUa:
					return "Ia без Ua";
				case MeasureType.IbWithoutUb:
					return "Ib без Ub";
				case MeasureType.IcWithoutUc:
					return "Iс без Uс";
				case MeasureType.HasUaAfterSwitchedOffRelay:
					return "Есть Ua при отключенном реле";
				case MeasureType.HasUbAfterSwitchedOffRelay:
					return "Есть Ub при отключенном реле";
				case MeasureType.HasUcAfterSwitchedOffRelay:
					return "Есть Uc при отключенном реле";
				case MeasureType.IDiffDetected:
					return "Наличие Iдифф";
				case MeasureType.IWithoutU:
					return "I без U";
				case MeasureType.NoU:
					return "Отсутствует U";
				case MeasureType.HasUAfterSwitchedOffRelay:
					return "Есть U при отключенном реле";
				// A lone type that returns the description extension's text, placed between fixed
				// labels.
				case MeasureType.UspdModeTurnedOn:
					return type.GetDescription();
				// The activity, connection and counter types that follow have fixed Russian
				// labels, many of them starting with the same count abbreviation.
				case MeasureType.IsActivated:
					return "Активность";
				case MeasureType.HasConnection:
					return "Подключен";
				case MeasureType.ActivatedCount:
					return "Кол-во активных";
				case MeasureType.DeactivatedCount:
					return "Кол-во неактивных";
				case MeasureType.DevicesCount:
					return "Кол-во устройств";
				case MeasureType.HasConnectionCount:
					return "Кол-во на связи";
				case MeasureType.NoConnectionCount:
					return "Кол-во не на связи";
				case MeasureType.PolledCount:
					return "Кол-во отпрашиваемых";
				case MeasureType.QueriesCount:
					return "Кол-во запросов";
				case MeasureType.AnswersCount:
					return "Кол-во ответов";
				case MeasureType.SendedKBytes:
					return "Передано";
				case MeasureType.ReceivedKBytes:
					return "Получено";
				case MeasureType.InPolling:
					return "Идет опрос";
				// Gas and water volumes use V with a subscript-like Cyrillic suffix.
				case MeasureType.DirectedI0Protection:
					return "НТЗНП";
				case MeasureType.GasVolume:
					return "Vг";
				case MeasureType.ColdWaterVolume:
					return "Vхвс";
				case MeasureType.HotWaterVolume:
					return "Vгвс";
				// Last group that uses the description extension; it covers device health flags,
				// protection events and vibration readings.
				case MeasureType.WorktimeCorr:
				case MeasureType.HasReservePower:
				case MeasureType.Calling:
				case MeasureType.RamBatteryFailure:
				case MeasureType.LogicError:
				case MeasureType.ExternalRamFailure:
				case MeasureType.ExternalRomFailure:
				case MeasureType.InternalRamFailure:
				case MeasureType.InternalRomFailure:
				case MeasureType.Reference1Failure:
				case MeasureType.Reference2Failure:
				case MeasureType.HasLogicalError:
				case MeasureType.IsReady:
				case MeasureType.BatteryLevel:
				case MeasureType.WindingTemperatureA:
				case MeasureType.WindingTemperatureB:
				case MeasureType.WindingTemperatureC:
				case MeasureType.BatteryCapacity:
				case MeasureType.ConductorTemperature:
				case MeasureType.AnyProtection:
				case MeasureType.UnintentionalDisconnect:
				case MeasureType.ExternalDisconnect:
				case MeasureType.RemoteControl:
				case MeasureType.OperationalControl:
				case MeasureType.DisconnectByAvr:
				case MeasureType.ConnectByAvr:
				case MeasureType.DisconnectWithApvProhibition:
				case MeasureType.DisconnectWithAvrProhibition:
				case MeasureType.Triggering:
				case MeasureType.DisconnectByAvpEnabled:
				case MeasureType.ConnectByAvpEnabled:
				case MeasureType.DisconnectByAvrEnabled:
				case MeasureType.ConnectByAvrEnabled:
				case MeasureType.MainProtectionsTriggered:
				case MeasureType.MainProtectionsFailure:
				case MeasureType.ReserveProtectionsTriggered:
				case MeasureType.ReserveProtectionsFailure:
				case MeasureType.SwitchPositionFailure:
				case MeasureType.RPNResourceExhausted:
				case MeasureType.RegulationBlocked:
				case MeasureType.VibrationAcceleration:
				case MeasureType.VibrationVelocity:
				case MeasureType.VibrationAccelerationX:
				case MeasureType.VibrationAccelerationY:
				case MeasureType.VibrationAccelerationZ:
					return type.GetDescription();
				// Any type not listed above falls back to defaultValue or its enum name, so this
				// method does not throw for an unlisted value itself.
				default:
					return defaultValue ?? type.ToString();
			}
		}

		/// <summary>
		/// Returns true only for the cumulative energy types listed: the four signed base types,
		/// the signless A, R and S totals, their per-phase forms and the tariff 1 to 4 variants.
		/// Imbalance types, PEnergyCalc, power and every other type give false. For example,
		/// IsEnergy(PEaEnergy3) is true, while IsEnergy(PEaEnergyImbalance) is false.
		/// </summary>
		public static bool IsEnergy(this MeasureType measure)
		{
			switch (measure)
			{
				// Untariffed totals and per-phase types come first, grouped by phase.
				case MeasureType.PEEnergy:
				case MeasureType.PIEnergy:
				case MeasureType.QEEnergy:
				case MeasureType.QIEnergy:
				case MeasureType.PEnergy:
				case MeasureType.QEnergy:
				case MeasureType.SEnergy:
				case MeasureType.PEaEnergy:
				case MeasureType.PIaEnergy:
				case MeasureType.QEaEnergy:
				case MeasureType.QIaEnergy:
				case MeasureType.PaEnergy:
				case MeasureType.QaEnergy:
				case MeasureType.SaEnergy:
				case MeasureType.PEbEnergy:
				case MeasureType.PIbEnergy:
				case MeasureType.QEbEnergy:
				case MeasureType.QIbEnergy:
				case MeasureType.PbEnergy:
				case MeasureType.QbEnergy:
				case MeasureType.SbEnergy:
				case MeasureType.PEcEnergy:
				case MeasureType.PIcEnergy:
				case MeasureType.QEcEnergy:
				case MeasureType.QIcEnergy:
				case MeasureType.PcEnergy:
				case MeasureType.QcEnergy:
				case MeasureType.ScEnergy:
				// Each tariff block lists the signed totals, the signless PEnergy and SEnergy
				// variants and the signed per-phase variants; there is no QEnergy tariff variant
				// in these lists.
				case MeasureType.PEEnergy1:
				case MeasureType.PIEnergy1:
				case MeasureType.QEEnergy1:
				case MeasureType.QIEnergy1:
				case MeasureType.PEnergy1:
				case MeasureType.SEnergy1:
				case MeasureType.PEaEnergy1:
				case MeasureType.PIaEnergy1:
				case MeasureType.QEaEnergy1:
				case MeasureType.QIaEnergy1:
				case MeasureType.PEbEnergy1:
				case MeasureType.PIbEnergy1:
				case MeasureType.QEbEnergy1:
				case MeasureType.QIbEnergy1:
				case MeasureType.PEcEnergy1:
				case MeasureType.PIcEnergy1:
				case MeasureType.QEcEnergy1:
				case MeasureType.QIcEnergy1:
				case MeasureType.PEEnergy2:
				case MeasureType.PIEnergy2:
				case MeasureType.QEEnergy2:
				case MeasureType.QIEnergy2:
				case MeasureType.PEnergy2:
				case MeasureType.SEnergy2:
				case MeasureType.PEaEnergy2:
				case MeasureType.PIaEnergy2:
				case MeasureType.QEaEnergy2:
				case MeasureType.QIaEnergy2:
				case MeasureType.PEbEnergy2:
				case MeasureType.PIbEnergy2:
				case MeasureType.QEbEnergy2:
				case MeasureType.QIbEnergy2:
				case MeasureType.PEcEnergy2:
				case MeasureType.PIcEnergy2:
				case MeasureType.QEcEnergy2:
				case MeasureType.QIcEnergy2:
				case MeasureType.PEEnergy3:
				case MeasureType.PIEnergy3:
				case MeasureType.QEEnergy3:
				case MeasureType.QIEnergy3:
				case MeasureType.PEnergy3:
				case MeasureType.SEnergy3:
				case MeasureType.PEaEnergy3:
				case MeasureType.PIaEnergy3:
				case MeasureType.QEaEnergy3:
				case MeasureType.QIaEnergy3:
				case MeasureType.PEbEnergy3:
				case MeasureType.PIbEnergy3:
				case MeasureType.QEbEnergy3:
				case MeasureType.QIbEnergy3:
				case MeasureType.PEcEnergy3:
				case MeasureType.PIcEnergy3:
				case MeasureType.QEcEnergy3:
				case MeasureType.QIcEnergy3:
				case MeasureType.PEEnergy4:
				case MeasureType.PIEnergy4:
				case MeasureType.QEEnergy4:
				case MeasureType.QIEnergy4:
				case MeasureType.PEnergy4:
				case MeasureType.SEnergy4:
				case MeasureType.PEaEnergy4:
				case MeasureType.PIaEnergy4:
				case MeasureType.QEaEnergy4:
				case MeasureType.QIaEnergy4:
				case MeasureType.PEbEnergy4:
				case MeasureType.PIbEnergy4:
				case MeasureType.QEbEnergy4:
				case MeasureType.QIbEnergy4:
				case MeasureType.PEcEnergy4:
				case MeasureType.PIcEnergy4:
				case MeasureType.QEcEnergy4:
				case MeasureType.QIcEnergy4:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns true when ImbalanceTypesLinks maps the type to itself as its imbalance
		/// percentage type, so the answer depends entirely on that lookup's table.
		/// </summary>
		public static bool IsPercentage(this MeasureType type)
		{
			return type.ToImbalancePercentageType() == type;
		}

		/// <summary>
		/// A thin wrapper that exposes the ImbalanceTypesLinks lookup as an extension method; its
		/// result and failure behaviour are those of the lookup.
		/// </summary>
		public static MeasureType ToImbalancePercentageType(this MeasureType type)
		{
			return ImbalanceTypesLinks.ToImbalancePercentageType(type);
		}

		/// <summary>
		/// Same kind of wrapper, for the absolute imbalance type.
		/// </summary>
		public static MeasureType ToImbalanceType(this MeasureType type)
		{
			return ImbalanceTypesLinks.ToImbalanceType(type);
		}

		/// <summary>
		/// Same kind of wrapper, returning the value type the lookup links to the given type.
		/// </summary>
		public static MeasureType ToValueType(this MeasureType type)
		{
			return ImbalanceTypesLinks.ToValueType(type);
		}

		/// <summary>
		/// Returns the tariff number carried by an energy or imbalance type: 0 for untariffed ones,
		/// 1 to 4 for tariff variants, and -1 for any other type. The value -1 is the only sign
		/// that a type has no tariff, so callers must check for it before treating the result as a
		/// tariff. For example, QIcEnergy3 gives 3, PEbEnergyImbalance gives 0, and PEnergyCalc and
		/// PPower both give -1.
		/// </summary>
		public static int ToTarif(this MeasureType type)
		{
			switch (type)
			{
				// The untariffed group includes both imbalance kinds, although IsEnergy returns
				// false for them, so the two methods accept different sets of types.
				case MeasureType.PEEnergy:
				case MeasureType.PIEnergy:
				case MeasureType.QEEnergy:
				case MeasureType.QIEnergy:
				case MeasureType.PEEnergyImbalancePercentage:
				case MeasureType.PIEnergyImbalancePercentage:
				case MeasureType.QEEnergyImbalancePercentage:
				case MeasureType.QIEnergyImbalancePercentage:
				case MeasureType.PEEnergyImbalance:
				case MeasureType.PIEnergyImbalance:
				case MeasureType.QEEnergyImbalance:
				case MeasureType.QIEnergyImbalance:
				case MeasureType.PEaEnergy:
				case MeasureType.PIaEnergy:
				case MeasureType.QEaEnergy:
				case MeasureType.QIaEnergy:
				case MeasureType.PaEnergy:
				case MeasureType.QaEnergy:
				case MeasureType.SaEnergy:
				case MeasureType.PEaEnergyImbalancePercentage:
				case MeasureType.PIaEnergyImbalancePercentage:
				case MeasureType.QEaEnergyImbalancePercentage:
				case MeasureType.QIaEnergyImbalancePercentage:
				case MeasureType.PEaEnergyImbalance:
				case MeasureType.PIaEnergyImbalance:
				case MeasureType.QEaEnergyImbalance:
				case MeasureType.QIaEnergyImbalance:
				case MeasureType.PEbEnergy:
				case MeasureType.PIbEnergy:
				case MeasureType.QEbEnergy:
				case MeasureType.QIbEnergy:
				case MeasureType.PbEnergy:
				case MeasureType.QbEnergy:
				case MeasureType.SbEnergy:
				case MeasureType.PEbEnergyImbalancePercentage:
				case MeasureType.PIbEnergyImbalancePercentage:
				case MeasureType.QEbEnergyImbalancePercentage:
				case MeasureType.QIbEnergyImbalancePercentage:
				case MeasureType.PEbEnergyImbalance:
				case MeasureType.PIbEnergyImbalance:
				case MeasureType.QEbEnergyImbalance:
				case MeasureType.QIbEnergyImbalance:
				case MeasureType.PEcEnergy:
				case MeasureType.PIcEnergy:
				case MeasureType.QEcEnergy:
				case MeasureType.QIcEnergy:
				case MeasureType.PcEnergy:
				case MeasureType.QcEnergy:
				case MeasureType.ScEnergy:
				case MeasureType.PEcEnergyImbalancePercentage:
				case MeasureType.PIcEnergyImbalancePercentage:
				case MeasureType.QEcEnergyImbalancePercentage:
				case MeasureType.QIcEnergyImbalancePercentage:
				case MeasureType.PEcEnergyImbalance:
				case MeasureType.PIcEnergyImbalance:
				case MeasureType.QEcEnergyImbalance:
				case MeasureType.QIcEnergyImbalance:
					return 0;
				// Tariff 1 lists exactly the members that ShortName labels with Т1; the groups for
				// tariffs 2 to 4 follow the same pattern.
				case MeasureType.PEEnergy1:
				case MeasureType.PIEnergy1:
				case MeasureType.QEEnergy1:
				case MeasureType.QIEnergy1:
				case MeasureType.PEnergy1:
				case MeasureType.SEnergy1:
				case MeasureType.PEaEnergy1:
				case MeasureType.PIaEnergy1:
				case MeasureType.QEaEnergy1:
				case MeasureType.QIaEnergy1:
				case MeasureType.PEbEnergy1:
				case MeasureType.PIbEnergy1:
				case MeasureType.QEbEnergy1:
				case MeasureType.QIbEnergy1:
				case MeasureType.PEcEnergy1:
				case MeasureType.PIcEnergy1:
				case MeasureType.QEcEnergy1:
				case MeasureType.QIcEnergy1:
					return 1;
				case MeasureType.PEEnergy2:
				case MeasureType.PIEnergy2:
				case MeasureType.QEEnergy2:
				case MeasureType.QIEnergy2:
				case MeasureType.PEnergy2:
				case MeasureType.SEnergy2:
				case MeasureType.PEaEnergy2:
				case MeasureType.PIaEnergy2:
				case MeasureType.QEaEnergy2:
				case MeasureType.QIaEnergy2:
				case MeasureType.PEbEnergy2:
				case MeasureType.PIbEnergy2:
				case MeasureType.QEbEnergy2:
				case MeasureType.QIbEnergy2:
				case MeasureType.PEcEnergy2:
				case MeasureType.PIcEnergy2:
				case MeasureType.QEcEnergy2:
				case MeasureType.QIcEnergy2:
					return 2;
				case MeasureType.PEEnergy3:
				case MeasureType.PIEnergy3:
				case MeasureType.QEEnergy3:
				case MeasureType.QIEnergy3:
				case MeasureType.PEnergy3:
				case MeasureType.SEnergy3:
				case MeasureType.PEaEnergy3:
				case MeasureType.PIaEnergy3:
				case MeasureType.QEaEnergy3:
				case MeasureType.QIaEnergy3:
				case MeasureType.PEbEnergy3:
				case MeasureType.PIbEnergy3:
				case MeasureType.QEbEnergy3:
				case MeasureType.QIbEnergy3:
				case MeasureType.PEcEnergy3:
				case MeasureType.PIcEnergy3:
				case MeasureType.QEcEnergy3:
				case MeasureType.QIcEnergy3:
					return 3;
				case MeasureType.PEEnergy4:
				case MeasureType.PIEnergy4:
				case MeasureType.QEEnergy4:
				case MeasureType.QIEnergy4:
				case MeasureType.PEnergy4:
				case MeasureType.SEnergy4:
				case MeasureType.PEaEnergy4:
				case MeasureType.PIaEnergy4:
				case MeasureType.QEaEnergy4:
				case MeasureType.QIaEnergy4:
				case MeasureType.PEbEnergy4:
				case MeasureType.PIbEnergy4:
				case MeasureType.QEbEnergy4:
				case MeasureType.QIbEnergy4:
				case MeasureType.PEcEnergy4:
				case MeasureType.PIcEnergy4:
				case MeasureType.QEcEnergy4:
				case MeasureType.QIcEnergy4:
					return 4;
				// The signless three-phase totals also report tariff 0; their tariff variants
				// appear in the groups above.
				case MeasureType.PEnergy:
				case MeasureType.QEnergy:
				case MeasureType.SEnergy:
					return 0;
				default:
					// The value -1 also covers power, protection signals and every other
					// non-energy type.
					return -1;
			}
		}

		/// <summary>
		/// Returns the phase a type measures. Per-phase energy, imbalance, power, cos, current and
		/// voltage types give A, B or C. Three-phase totals and a few whole-system quantities give
		/// Phase.N, and anything unlisted gives Phase.None. Line voltages go by their first letter,
		/// so ULineAB is A, ULineBC is B and ULineCA is C.
		/// </summary>
		public static Phase ToPhase(this MeasureType type)
		{
			switch (type)
			{
				// Phase A covers untariffed energy and imbalance, then power, cos, voltage and
				// current, then the signed tariff variants. The signless per-phase totals exist
				// only untariffed, so they appear once.
				case MeasureType.PEaEnergy:
				case MeasureType.PIaEnergy:
				case MeasureType.QEaEnergy:
				case MeasureType.QIaEnergy:
				case MeasureType.PaEnergy:
				case MeasureType.QaEnergy:
				case MeasureType.SaEnergy:
				case MeasureType.PEaEnergyImbalancePercentage:
				case MeasureType.PIaEnergyImbalancePercentage:
				case MeasureType.QEaEnergyImbalancePercentage:
				case MeasureType.QIaEnergyImbalancePercentage:
				case MeasureType.PEaEnergyImbalance:
				case MeasureType.PIaEnergyImbalance:
				case MeasureType.QEaEnergyImbalance:
				case MeasureType.QIaEnergyImbalance:
				case MeasureType.PEaPower:
				case MeasureType.PIaPower:
				case MeasureType.QEaPower:
				case MeasureType.QIaPower:
				case MeasureType.PaPower:
				case MeasureType.QaPower:
				case MeasureType.SaPower:
				case MeasureType.CosFa:
				case MeasureType.Ua:
				case MeasureType.Ia:
				case MeasureType.ULineAB:
				case MeasureType.PEaEnergy1:
				case MeasureType.PIaEnergy1:
				case MeasureType.QEaEnergy1:
				case MeasureType.QIaEnergy1:
				case MeasureType.PEaEnergy2:
				case MeasureType.PIaEnergy2:
				case MeasureType.QEaEnergy2:
				case MeasureType.QIaEnergy2:
				case MeasureType.PEaEnergy3:
				case MeasureType.PIaEnergy3:
				case MeasureType.QEaEnergy3:
				case MeasureType.QIaEnergy3:
				case MeasureType.PEaEnergy4:
				case MeasureType.PIaEnergy4:
				case MeasureType.QEaEnergy4:
				case MeasureType.QIaEnergy4:
					return Phase.A;
				// Phase B mirrors the phase A list member for member.
				case MeasureType.PEbEnergy:
				case MeasureType.PIbEnergy:
				case MeasureType.QEbEnergy:
				case MeasureType.QIbEnergy:
				case MeasureType.PbEnergy:
				case MeasureType.QbEnergy:
				case MeasureType.SbEnergy:
				case MeasureType.PEbEnergyImbalancePercentage:
				case MeasureType.PIbEnergyImbalancePercentage:
				case MeasureType.QEbEnergyImbalancePercentage:
				case MeasureType.QIbEnergyImbalancePercentage:
				case MeasureType.PEbEnergyImbalance:
				case MeasureType.PIbEnergyImbalance:
				case MeasureType.QEbEnergyImbalance:
				case MeasureType.QIbEnergyImbalance:
				case MeasureType.PEbPower:
				case MeasureType.PIbPower:
				case MeasureType.QEbPower:
				case MeasureType.QIbPower:
				case MeasureType.PbPower:
				case MeasureType.QbPower:
				case MeasureType.SbPower:
				case MeasureType.CosFb:
				case MeasureType.Ub:
				case MeasureType.Ib:
				case MeasureType.ULineBC:
				case MeasureType.PEbEnergy1:
				case MeasureType.PIbEnergy1:
				case MeasureType.QEbEnergy1:
				case MeasureType.QIbEnergy1:
				case MeasureType.PEbEnergy2:
				case MeasureType.PIbEnergy2:
				case MeasureType.QEbEnergy2:
				case MeasureType.QIbEnergy2:
				case MeasureType.PEbEnergy3:
				case MeasureType.PIbEnergy3:
				case MeasureType.QEbEnergy3:
				case MeasureType.QIbEnergy3:
				case MeasureType.PEbEnergy4:
				case MeasureType.PIbEnergy4:
				case MeasureType.QEbEnergy4:
				case MeasureType.QIbEnergy4:
					return Phase.B;
				// Phase C mirrors the phase A list member for member.
				case MeasureType.PEcEnergy:
				case MeasureType.PIcEnergy:
				case MeasureType.QEcEnergy:
				case MeasureType.QIcEnergy:
				case MeasureType.PcEnergy:
				case MeasureType.QcEnergy:
				case MeasureType.ScEnergy:
				case MeasureType.PEcEnergyImbalancePercentage:
				case MeasureType.PIcEnergyImbalancePercentage:
				case MeasureType.QEcEnergyImbalancePercentage:
				case MeasureType.QIcEnergyImbalancePercentage:
				case MeasureType.PEcEnergyImbalance:
				case MeasureType.PIcEnergyImbalance:
				case MeasureType.QEcEnergyImbalance:
				case MeasureType.QIcEnergyImbalance:
				case MeasureType.PEcPower:
				case MeasureType.PIcPower:
				case MeasureType.QEcPower:
				case MeasureType.QIcPower:
				case MeasureType.PcPower:
				case MeasureType.QcPower:
				case MeasureType.ScPower:
				case MeasureType.CosFc:
				case MeasureType.Uc:
				case MeasureType.Ic:
				case MeasureType.ULineCA:
				case MeasureType.PEcEnergy1:
				case MeasureType.PIcEnergy1:
				case MeasureType.QEcEnergy1:
				case MeasureType.QIcEnergy1:
				case MeasureType.PEcEnergy2:
				case MeasureType.PIcEnergy2:
				case MeasureType.QEcEnergy2:
				case MeasureType.QIcEnergy2:
				case MeasureType.PEcEnergy3:
				case MeasureType.PIcEnergy3:
				case MeasureType.QEcEnergy3:
				case MeasureType.QIcEnergy3:
				case MeasureType.PEcEnergy4:
				case MeasureType.PIcEnergy4:
				case MeasureType.QEcEnergy4:
				case MeasureType.QIcEnergy4:
					return Phase.C;
				// PEnergyCalc, In, Idiff and CosF report Phase.N along with the total energy and
				// power types, while U_3U0, I0 and the other sequence quantities fall through to
				// Phase.None.
				case MeasureType.PEnergyCalc:
				case MeasureType.PEEnergy:
				case MeasureType.PIEnergy:
				case MeasureType.QEEnergy:
				case MeasureType.QIEnergy:
				case MeasureType.PEnergy:
				case MeasureType.QEnergy:
				case MeasureType.SEnergy:
				case MeasureType.PEEnergyImbalancePercentage:
				case MeasureType.PIEnergyImbalancePercentage:
				case MeasureType.QEEnergyImbalancePercentage:
				case MeasureType.QIEnergyImbalancePercentage:
				case MeasureType.PEEnergyImbalance:
				case MeasureType.PIEnergyImbalance:
				case MeasureType.QEEnergyImbalance:
				case MeasureType.QIEnergyImbalance:
				case MeasureType.PEPower:
				case MeasureType.PIPower:
				case MeasureType.QEPower:
				case MeasureType.QIPower:
				case MeasureType.PPower:
				case MeasureType.QPower:
				case MeasureType.SPower:
				case MeasureType.In:
				case MeasureType.Idiff:
				case MeasureType.CosF:
				case MeasureType.PEEnergy1:
				case MeasureType.PIEnergy1:
				case MeasureType.QEEnergy1:
				case MeasureType.QIEnergy1:
				case MeasureType.PEnergy1:
				case MeasureType.SEnergy1:
				case MeasureType.PEEnergy2:
				case MeasureType.PIEnergy2:
				case MeasureType.QEEnergy2:
				case MeasureType.QIEnergy2:
				case MeasureType.PEnergy2:
				case MeasureType.SEnergy2:
				case MeasureType.PEEnergy3:
				case MeasureType.PIEnergy3:
				case MeasureType.QEEnergy3:
				case MeasureType.QIEnergy3:
				case MeasureType.PEnergy3:
				case MeasureType.SEnergy3:
				case MeasureType.PEEnergy4:
				case MeasureType.PIEnergy4:
				case MeasureType.QEEnergy4:
				case MeasureType.QIEnergy4:
				case MeasureType.PEnergy4:
				case MeasureType.SEnergy4:
					return Phase.N;
				default:
					// Phase.None is also the result for types whose labels mention a phase, such
					// as IaPreFault and NoUa, because only the types listed above are mapped.
					return Phase.None;
			}
		}

		/// <summary>
		/// Maps the kind of a limits set to the ObjectConsts value for that kind of set object.
		/// Analog, Cumulative and Alternative are the only accepted kinds; any other value throws
		/// ArgumentException, with the value appended to the message.
		/// </summary>
		public static ObjectConsts GetLimitObjectTypeForSet(this LimitsSetType limitsSetType)
		{
			switch (limitsSetType)
			{
				// The returned names differ from the enum names, e.g. Alternative maps to
				// AlternativeValuesSet rather than to a LimitsSet member.
				case LimitsSetType.Analog:
					return ObjectConsts.AnalLimitsSet;
				case LimitsSetType.Cumulative:
					return ObjectConsts.CumulativeLimitsSet;
				case LimitsSetType.Alternative:
					return ObjectConsts.AlternativeValuesSet;
				default:
					throw new ArgumentException("Неподдерживаемый тип набора пределов " + limitsSetType);
			}
		}
	}
}
