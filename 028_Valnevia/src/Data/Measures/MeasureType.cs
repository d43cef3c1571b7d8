using System;
using System.ComponentModel;

namespace Valnevia.Data.Measures
{
	/// <summary>
	/// Each member's numeric code is its identity, so renumbering or reusing a code changes the
	/// meaning of any value already stored or exchanged as that number. Members are not listed in
	/// code order, so check the whole list before picking a new code.
	/// </summary>
	[Serializable]
	public enum MeasureType
	{

		/// <summary>
		/// Zero is the enum's default, so an unset field or an unknown value parsed as 0 reads as
		/// None.
		/// </summary>
		None = 0,
		/// <summary>
		/// Измерение
		/// </summary>
		[Description("Измерение")]
		AnalogMeasure = 1200000,
		/// <summary>
		/// Активная прямая
		/// </summary>
		[Description("Активная прямая")]
		PEEnergy = 1200001,
		/// <summary>
		/// Активная обратная
		/// </summary>
		[Description("Активная обратная")]
		PIEnergy = 1200002,
		/// <summary>
		/// Реактивная прямая
		/// </summary>
		[Description("Реактивная прямая")]
		QEEnergy = 1200003,
		/// <summary>
		/// Реактивная обратная
		/// </summary>
		[Description("Реактивная обратная")]
		QIEnergy = 1200004,

		/// <summary>
		/// Активная прямая (% небаланса)
		/// </summary>
		[Description("Активная прямая (% небаланса)")]
		PEEnergyImbalancePercentage = 1200008,
		/// <summary>
		/// Активная обратная (% небаланса)
		/// </summary>
		[Description("Активная обратная (% небаланса)")]
		PIEnergyImbalancePercentage = 1200009,
		/// <summary>
		/// Реактивная прямая (% небаланса)
		/// </summary>
		[Description("Реактивная прямая (% небаланса)")]
		QEEnergyImbalancePercentage = 1200010,
		/// <summary>
		/// Реактивная обратная (% небаланса)
		/// </summary>
		[Description("Реактивная обратная (% небаланса)")]
		QIEnergyImbalancePercentage = 1200011,
		/// <summary>
		/// Активная прямая (небаланс)
		/// </summary>
		[Description("Активная прямая (небаланс)")]
		PEEnergyImbalance = 1200012,
		/// <summary>
		/// Активная обратная (небаланс)
		/// </summary>
		[Description("Активная обратная (небаланс)")]
		PIEnergyImbalance = 1200013,
		/// <summary>
		/// Реактивная прямая (небаланс)
		/// </summary>
		[Description("Реактивная прямая (небаланс)")]
		QEEnergyImbalance = 1200014,
		/// <summary>
		/// Реактивная обратная (небаланс)
		/// </summary>
		[Description("Реактивная обратная (небаланс)")]
		QIEnergyImbalance = 1200015,

		/// <summary>
		/// Активная прямая фаза А
		/// </summary>
		[Description("Активная прямая фаза А")]
		PEaEnergy = 1200101,
		/// <summary>
		/// Активная обратная фаза А
		/// </summary>
		[Description("Активная обратная фаза А")]
		PIaEnergy = 1200102,
		/// <summary>
		/// Реактивная прямая фаза А
		/// </summary>
		[Description("Реактивная прямая фаза А")]
		QEaEnergy = 1200103,
		/// <summary>
		/// Реактивная обратная фаза А
		/// </summary>
		[Description("Реактивная обратная фаза А")]
		QIaEnergy = 1200104,
		/// <summary>
		/// Активная энергия фаза А
		/// </summary>
		[Description("Активная энергия фаза A")]
		PaEnergy = 1200105,
		/// <summary>
		/// Реактивная энергия фаза А
		/// </summary>
		[Description("Реактивная энергия фаза A")]
		QaEnergy = 1200106,
		/// <summary>
		/// Полная энергия фаза А
		/// </summary>
		[Description("Полная энергия фаза A")]
		SaEnergy = 1200107,

		/// <summary>
		/// Активная прямая фаза А (% небаланса)
		/// </summary>
		[Description("Активная прямая фаза А (% небаланса)")]
		PEaEnergyImbalancePercentage = 1200108,
		/// <summary>
		/// Активная обратная фаза А (% небаланса)
		/// </summary>
		[Description("Активная обратная фаза А (% небаланса)")]
		PIaEnergyImbalancePercentage = 1200109,
		/// <summary>
		/// Реактивная прямая фаза А (% небаланса)
		/// </summary>
		[Description("Реактивная прямая фаза А (% небаланса)")]
		QEaEnergyImbalancePercentage = 1200110,
		/// <summary>
		/// Реактивная обратная фаза А (% небаланса)
		/// </summary>
		[Description("Реактивная обратная фаза А (% небаланса)")]
		QIaEnergyImbalancePercentage = 1200111,
		/// <summary>
		/// Активная прямая фаза А (небаланс)
		/// </summary>
		[Description("Активная прямая фаза А (небаланс)")]
		PEaEnergyImbalance = 1200112,
		/// <summary>
		/// Активная обратная фаза А (небаланс)
		/// </summary>
		[Description("Активная обратная фаза А (небаланс)")]
		PIaEnergyImbalance = 1200113,
		/// <summary>
		/// Реактивная прямая фаза А (небаланс)
		/// </summary>
		[Description("Реактивная прямая фаза А (небаланс)")]
		QEaEnergyImbalance = 1200114,
		/// <summary>
		/// Реактивная обратная фаза А (небаланс)
		/// </summary>
		[Description("Реактивная обратная фаза А (небаланс)")]
		QIaEnergyImbalance = 1200115,

		/// <summary>
		/// Активная прямая фаза B
		/// </summary>
		[Description("Активная прямая фаза B")]
		PEbEnergy = 1200201,
		/// <summary>
		/// Активная обратная фаза B
		/// </summary>
		[Description("Активная обратная фаза B")]
		PIbEnergy = 1200202,
		/// <summary>
		/// Реактивная прямая фаза B
		/// </summary>
		[Description("Реактивная прямая фаза B")]
		QEbEnergy = 1200203,
		/// <summary>
		/// Реактивная обратная фаза B
		/// </summary>
		[Description("Реактивная обратная фаза B")]
		QIbEnergy = 1200204,
		/// <summary>
		/// Активная энергия фаза B
		/// </summary>
		[Description("Активная энергия фаза B")]
		PbEnergy = 1200205,
		/// <summary>
		/// Реактивная энергия фаза B
		/// </summary>
		[Description("Реактивная энергия фаза B")]
		QbEnergy = 1200206,
		/// <summary>
		/// Полная энергия фаза B
		/// </summary>
		[Description("Полная энергия фаза B")]
		SbEnergy = 1200207,

		/// <summary>
		/// Активная прямая фаза B (% небаланса)
		/// </summary>
		[Description("Активная прямая фаза B (% небаланса)")]
		PEbEnergyImbalancePercentage = 1200208,
		/// <summary>
		/// Активная обратная фаза B (% небаланса)
		/// </summary>
		[Description("Активная обратная фаза B (% небаланса)")]
		PIbEnergyImbalancePercentage = 1200209,
		/// <summary>
		/// Реактивная прямая фаза B (% небаланса)
		/// </summary>
		[Description("Реактивная прямая фаза B (% небаланса)")]
		QEbEnergyImbalancePercentage = 1200210,
		/// <summary>
		/// Реактивная обратная фаза B (% небаланса)
		/// </summary>
		[Description("Реактивная обратная фаза B (% небаланса)")]
		QIbEnergyImbalancePercentage = 1200211,
		/// <summary>
		/// Активная прямая фаза B (небаланс)
		/// </summary>
		[Description("Активная прямая фаза B (небаланс)")]
		PEbEnergyImbalance = 1200212,
		/// <summary>
		/// Активная обратная фаза B (небаланс)
		/// </summary>
		[Description("Активная обратная фаза B (небаланс)")]
		PIbEnergyImbalance = 1200213,
		/// <summary>
		/// Реактивная прямая фаза B (небаланс)
		/// </summary>
		[Description("Реактивная прямая фаза B (небаланс)")]
		QEbEnergyImbalance = 1200214,
		/// <summary>
		/// Реактивная обратная фаза B (небаланс)
		/// </summary>
		[Description("Реактивная обратная фаза B (небаланс)")]
		QIbEnergyImbalance = 1200215,

		/// <summary>
		/// Активная прямая фаза C
		/// </summary>
		[Description("Активная прямая фаза C")]
		PEcEnergy = 1200301,
		/// <summary>
		/// Активная обратная фаза C
		/// </summary>
		[Description("Активная обратная фаза C")]
		PIcEnergy = 1200302,
		/// <summary>
		/// Реактивная прямая фаза C
		/// </summary>
		[Description("Реактивная прямая фаза C")]
		QEcEnergy = 1200303,
		/// <summary>
		/// Реактивная обратная фаза C
		/// </summary>
		[Description("Реактивная обратная фаза C")]
		QIcEnergy = 1200304,
		/// <summary>
		/// Активная энергия фаза C
		/// </summary>
		[Description("Активная энергия фаза C")]
		PcEnergy = 1200305,
		/// <summary>
		/// Реактивная энергия фаза C
		/// </summary>
		[Description("Реактивная энергия фаза C")]
		QcEnergy = 1200306,
		/// <summary>
		/// Полная энергия фаза C
		/// </summary>
		[Description("Полная энергия фаза C")]
		ScEnergy = 1200307,

		/// <summary>
		/// Активная прямая фаза C (% небаланса)
		/// </summary>
		[Description("Активная прямая фаза C (% небаланса)")]
		PEcEnergyImbalancePercentage = 1200308,
		/// <summary>
		/// Активная обратная фаза C (% небаланса)
		/// </summary>
		[Description("Активная обратная фаза C (% небаланса)")]
		PIcEnergyImbalancePercentage = 1200309,
		/// <summary>
		/// Реактивная прямая фаза C (% небаланса)
		/// </summary>
		[Description("Реактивная прямая фаза C (% небаланса)")]
		QEcEnergyImbalancePercentage = 1200310,
		/// <summary>
		/// Реактивная обратная фаза C (% небаланса)
		/// </summary>
		[Description("Реактивная обратная фаза C (% небаланса)")]
		QIcEnergyImbalancePercentage = 1200311,
		/// <summary>
		/// Активная прямая фаза C (небаланс)
		/// </summary>
		[Description("Активная прямая фаза C (небаланс)")]
		PEcEnergyImbalance = 1200312,
		/// <summary>
		/// Активная обратная фаза C (небаланс)
		/// </summary>
		[Description("Активная обратная фаза C (небаланс)")]
		PIcEnergyImbalance = 1200313,
		/// <summary>
		/// Реактивная прямая фаза C (небаланс)
		/// </summary>
		[Description("Реактивная прямая фаза C (небаланс)")]
		QEcEnergyImbalance = 1200314,
		/// <summary>
		/// Реактивная обратная фаза C (небаланс)
		/// </summary>
		[Description("Реактивная обратная фаза C (небаланс)")]
		QIcEnergyImbalance = 1200315,

		/// <summary>
		/// Напряжение линейное AB
		/// </summary>
		[Description("Напряжение линейное AB")]
		ULineAB = 1200500,
		/// <summary>
		/// Напряжение линейное BC
		/// </summary>
		[Description("Напряжение линейное BC")]
		ULineBC = 1200501,
		/// <summary>
		/// Напряжение линейное CA
		/// </summary>
		[Description("Напряжение линейное CA")]
		ULineCA = 1200502,
		/// <summary>
		/// Напряжение нулевой послед-ти
		/// </summary>
		[Description("Напряжение нулевой послед-ти")]
		U_3U0 = 1200503,


		/// <summary>
		/// Мощность активная
		/// </summary>
		[Description("Мощность активная")]
		PPower = 1200085,
		/// <summary>
		/// Мощность активная фаза А
		/// </summary>
		[Description("Мощность активная фаза A")]
		PaPower = 1200185,
		/// <summary>
		/// Мощность активная фаза B
		/// </summary>
		[Description("Мощность активная фаза B")]
		PbPower = 1200285,
		/// <summary>
		/// Мощность активная фаза C
		/// </summary>
		[Description("Мощность активная фаза C")]
		PcPower = 1200385,

		/// <summary>
		/// Мощность реактивная
		/// </summary>
		[Description("Мощность реактивная")]
		QPower = 1200086,
		/// <summary>
		/// Мощность реактивная фаза А
		/// </summary>
		[Description("Мощность реактивная фаза A")]
		QaPower = 1200186,
		/// <summary>
		/// Мощность реактивная фаза B
		/// </summary>
		[Description("Мощность реактивная фаза B")]
		QbPower = 1200286,
		/// <summary>
		/// Мощность реактивная фаза C
		/// </summary>
		[Description("Мощность реактивная фаза C")]
		QcPower = 1200386,

		/// <summary>
		/// Активная прямая, Тариф 1
		/// </summary>
		[Description("Активная прямая, Тариф 1")]
		PEEnergy1 = 1201001,
		/// <summary>
		/// Активная обратная, Тариф 1
		/// </summary>
		[Description("Активная обратная, Тариф 1")]
		PIEnergy1 = 1201002,
		/// <summary>
		/// Реактивная прямая, Тариф 1
		/// </summary>
		[Description("Реактивная прямая, Тариф 1")]
		QEEnergy1 = 1201003,
		/// <summary>
		/// Реактивная обратная, Тариф 1
		/// </summary>
		[Description("Реактивная обратная, Тариф 1")]
		QIEnergy1 = 1201004,
		/// <summary>
		/// PEnergy1 and SEnergy1 follow the tariff-1 pattern for codes 1200005 and 1200007, giving
		/// 1201005 and 1201007. Code 1201006 is not used.
		/// </summary>
		PEnergy1 = 1201005,
		/// <summary>
		/// SEnergy1 uses slot 7 of tariff 1, and slot 6 between it and PEnergy1 is left free.
		/// </summary>
		SEnergy1 = 1201007,
		/// <summary>
		/// Активная прямая фаза А, Тариф 1
		/// </summary>
		[Description("Активная прямая фаза А, Тариф 1")]
		PEaEnergy1 = 1201101,
		/// <summary>
		/// Активная обратная фаза А, Тариф 1
		/// </summary>
		[Description("Активная обратная фаза А, Тариф 1")]
		PIaEnergy1 = 1201102,
		/// <summary>
		/// Реактивная прямая фаза А, Тариф 1
		/// </summary>
		[Description("Реактивная прямая фаза А, Тариф 1")]
		QEaEnergy1 = 1201103,
		/// <summary>
		/// Реактивная обратная фаза А, Тариф 1
		/// </summary>
		[Description("Реактивная обратная фаза А, Тариф 1")]
		QIaEnergy1 = 1201104,
		/// <summary>
		/// Активная прямая фаза B, Тариф 1
		/// </summary>
		[Description("Активная прямая фаза B, Тариф 1")]
		PEbEnergy1 = 1201201,
		/// <summary>
		/// Активная обратная фаза B, Тариф 1
		/// </summary>
		[Description("Активная обратная фаза B, Тариф 1")]
		PIbEnergy1 = 1201202,
		/// <summary>
		/// Реактивная прямая фаза B, Тариф 1
		/// </summary>
		[Description("Реактивная прямая фаза B, Тариф 1")]
		QEbEnergy1 = 1201203,
		/// <summary>
		/// Реактивная обратная фаза B, Тариф 1
		/// </summary>
		[Description("Реактивная обратная фаза B, Тариф 1")]
		QIbEnergy1 = 1201204,
		/// <summary>
		/// Активная прямая фаза C, Тариф 1
		/// </summary>
		[Description("Активная прямая фаза C, Тариф 1")]
		PEcEnergy1 = 1201301,
		/// <summary>
		/// Активная обратная фаза C, Тариф 1
		/// </summary>
		[Description("Активная обратная фаза C, Тариф 1")]
		PIcEnergy1 = 1201302,
		/// <summary>
		/// Реактивная прямая фаза C, Тариф 1
		/// </summary>
		[Description("Реактивная прямая фаза C, Тариф 1")]
		QEcEnergy1 = 1201303,
		/// <summary>
		/// Реактивная обратная фаза C, Тариф 1
		/// </summary>
		[Description("Реактивная обратная фаза C, Тариф 1")]
		QIcEnergy1 = 1201304,

		/// <summary>
		/// Активная прямая, Тариф 2
		/// </summary>
		[Description("Активная прямая, Тариф 2")]
		PEEnergy2 = 1202001,
		/// <summary>
		/// Активная обратная, Тариф 2
		/// </summary>
		[Description("Активная обратная, Тариф 2")]
		PIEnergy2 = 1202002,
		/// <summary>
		/// Реактивная прямая, Тариф 2
		/// </summary>
		[Description("Реактивная прямая, Тариф 2")]
		QEEnergy2 = 1202003,
		/// <summary>
		/// Реактивная обратная, Тариф 2
		/// </summary>
		[Description("Реактивная обратная, Тариф 2")]
		QIEnergy2 = 1202004,
		/// <summary>
		/// PEnergy2 is the tariff-2 form of 1200005, the same pattern as PEnergy1 but with 2 in the
		/// thousands digit. It has no Description attribute.
		/// </summary>
		PEnergy2 = 1202005,
		/// <summary>
		/// SEnergy2 is the tariff-2 form of 1200007. It has no Description attribute.
		/// </summary>
		SEnergy2 = 1202007,
		/// <summary>
		/// Активная прямая фаза А, Тариф 2
		/// </summary>
		[Description("Активная прямая фаза А, Тариф 2")]
		PEaEnergy2 = 1202101,
		/// <summary>
		/// Активная обратная фаза А, Тариф 2
		/// </summary>
		[Description("Активная обратная фаза А, Тариф 2")]
		PIaEnergy2 = 1202102,
		/// <summary>
		/// Реактивная прямая фаза А, Тариф 2
		/// </summary>
		[Description("Реактивная прямая фаза А, Тариф 2")]
		QEaEnergy2 = 1202103,
		/// <summary>
		/// Реактивная обратная фаза А, Тариф 2
		/// </summary>
		[Description("Реактивная обратная фаза А, Тариф 2")]
		QIaEnergy2 = 1202104,
		/// <summary>
		/// Активная прямая фаза B, Тариф 2
		/// </summary>
		[Description("Активная прямая фаза B, Тариф 2")]
		PEbEnergy2 = 1202201,
		/// <summary>
		/// Активная обратная фаза B, Тариф 2
		/// </summary>
		[Description("Активная обратная фаза B, Тариф 2")]
		PIbEnergy2 = 1202202,
		/// <summary>
		/// Реактивная прямая фаза B, Тариф 2
		/// </summary>
		[Description("Реактивная прямая фаза B, Тариф 2")]
		QEbEnergy2 = 1202203,
		/// <summary>
		/// Реактивная обратная фаза B, Тариф 2
		/// </summary>
		[Description("Реактивная обратная фаза B, Тариф 2")]
		QIbEnergy2 = 1202204,
		/// <summary>
		/// Активная прямая фаза C, Тариф 2
		/// </summary>
		[Description("Активная прямая фаза C, Тариф 2")]
		PEcEnergy2 = 1202301,
		/// <summary>
		/// Активная обратная фаза C, Тариф 2
		/// </summary>
		[Description("Активная обратная фаза C, Тариф 2")]
		PIcEnergy2 = 1202302,
		/// <summary>
		/// Реактивная прямая фаза C, Тариф 2
		/// </summary>
		[Description("Реактивная прямая фаза C, Тариф 2")]
		QEcEnergy2 = 1202303,
		/// <summary>
		/// Реактивная обратная фаза C, Тариф 2
		/// </summary>
		[Description("Реактивная обратная фаза C, Тариф 2")]
		QIcEnergy2 = 1202304,

		/// <summary>
		/// Активная прямая, Тариф 3
		/// </summary>
		[Description("Активная прямая, Тариф 3")]
		PEEnergy3 = 1203001,
		/// <summary>
		/// Активная обратная, Тариф 3
		/// </summary>
		[Description("Активная обратная, Тариф 3")]
		PIEnergy3 = 1203002,
		/// <summary>
		/// Реактивная прямая, Тариф 3
		/// </summary>
		[Description("Реактивная прямая, Тариф 3")]
		QEEnergy3 = 1203003,
		/// <summary>
		/// Реактивная обратная, Тариф 3
		/// </summary>
		[Description("Реактивная обратная, Тариф 3")]
		QIEnergy3 = 1203004,
		/// <summary>
		/// PEnergy3 is the tariff-3 form of 1200005, giving 1203005. It has no Description
		/// attribute.
		/// </summary>
		PEnergy3 = 1203005,
		/// <summary>
		/// SEnergy3 is the tariff-3 form of 1200007, giving 1203007. It has no Description
		/// attribute.
		/// </summary>
		SEnergy3 = 1203007,
		/// <summary>
		/// Активная прямая фаза А, Тариф 3
		/// </summary>
		[Description("Активная прямая фаза А, Тариф 3")]
		PEaEnergy3 = 1203101,
		/// <summary>
		/// Активная обратная фаза А, Тариф 3
		/// </summary>
		[Description("Активная обратная фаза А, Тариф 3")]
		PIaEnergy3 = 1203102,
		/// <summary>
		/// Реактивная прямая фаза А, Тариф 3
		/// </summary>
		[Description("Реактивная прямая фаза А, Тариф 3")]
		QEaEnergy3 = 1203103,
		/// <summary>
		/// Реактивная обратная фаза А, Тариф 3
		/// </summary>
		[Description("Реактивная обратная фаза А, Тариф 3")]
		QIaEnergy3 = 1203104,
		/// <summary>
		/// Активная прямая фаза B, Тариф 3
		/// </summary>
		[Description("Активная прямая фаза B, Тариф 3")]
		PEbEnergy3 = 1203201,
		/// <summary>
		/// Активная обратная фаза B, Тариф 3
		/// </summary>
		[Description("Активная обратная фаза B, Тариф 3")]
		PIbEnergy3 = 1203202,
		/// <summary>
		/// Реактивная прямая фаза B, Тариф 3
		/// </summary>
		[Description("Реактивная прямая фаза B, Тариф 3")]
		QEbEnergy3 = 1203203,
		/// <summary>
		/// Реактивная обратная фаза B, Тариф 3
		/// </summary>
		[Description("Реактивная обратная фаза B, Тариф 3")]
		QIbEnergy3 = 1203204,
		/// <summary>
		/// Активная прямая фаза C, Тариф 3
		/// </summary>
		[Description("Активная прямая фаза C, Тариф 3")]
		PEcEnergy3 = 1203301,
		/// <summary>
		/// Активная обратная фаза C, Тариф 3
		/// </summary>
		[Description("Активная обратная фаза C, Тариф 3")]
		PIcEnergy3 = 1203302,
		/// <summary>
		/// Реактивная прямая фаза C, Тариф 3
		/// </summary>
		[Description("Реактивная прямая фаза C, Тариф 3")]
		QEcEnergy3 = 1203303,
		/// <summary>
		/// Реактивная обратная фаза C, Тариф 3
		/// </summary>
		[Description("Реактивная обратная фаза C, Тариф 3")]
		QIcEnergy3 = 1203304,

		/// <summary>
		/// Активная прямая, Тариф 4
		/// </summary>
		[Description("Активная прямая, Тариф 4")]
		PEEnergy4 = 1204001,
		/// <summary>
		/// Активная обратная, Тариф 4
		/// </summary>
		[Description("Активная обратная, Тариф 4")]
		PIEnergy4 = 1204002,
		/// <summary>
		/// Реактивная прямая, Тариф 4
		/// </summary>
		[Description("Реактивная прямая, Тариф 4")]
		QEEnergy4 = 1204003,
		/// <summary>
		/// Реактивная обратная, Тариф 4
		/// </summary>
		[Description("Реактивная обратная, Тариф 4")]
		QIEnergy4 = 1204004,
		/// <summary>
		/// PEnergy4 is the tariff-4 form of 1200005, giving 1204005. It has no Description
		/// attribute.
		/// </summary>
		PEnergy4 = 1204005,
		/// <summary>
		/// SEnergy4 is the tariff-4 form of 1200007, giving 1204007. It has no Description
		/// attribute.
		/// </summary>
		SEnergy4 = 1204007,
		/// <summary>
		/// Активная прямая фаза А, Тариф 4
		/// </summary>
		[Description("Активная прямая фаза А, Тариф 4")]
		PEaEnergy4 = 1204101,
		/// <summary>
		/// Активная обратная фаза А, Тариф 4
		/// </summary>
		[Description("Активная обратная фаза А, Тариф 4")]
		PIaEnergy4 = 1204102,
		/// <summary>
		/// Реактивная прямая фаза А, Тариф 4
		/// </summary>
		[Description("Реактивная прямая фаза А, Тариф 4")]
		QEaEnergy4 = 1204103,
		/// <summary>
		/// Реактивная обратная фаза А, Тариф 4
		/// </summary>
		[Description("Реактивная обратная фаза А, Тариф 4")]
		QIaEnergy4 = 1204104,
		/// <summary>
		/// Активная прямая фаза B, Тариф 4
		/// </summary>
		[Description("Активная прямая фаза B, Тариф 4")]
		PEbEnergy4 = 1204201,
		/// <summary>
		/// Активная обратная фаза B, Тариф 4
		/// </summary>
		[Description("Активная обратная фаза B, Тариф 4")]
		PIbEnergy4 = 1204202,
		/// <summary>
		/// Реактивная прямая фаза B, Тариф 4
		/// </summary>
		[Description("Реактивная прямая фаза B, Тариф 4")]
		QEbEnergy4 = 1204203,
		/// <summary>
		/// Реактивная обратная фаза B, Тариф 4
		/// </summary>
		[Description("Реактивная обратная фаза B, Тариф 4")]
		QIbEnergy4 = 1204204,
		/// <summary>
		/// Активная прямая фаза С, Тариф 4
		/// </summary>
		[Description("Активная прямая фаза С, Тариф 4")]
		PEcEnergy4 = 1204301,
		/// <summary>
		/// Активная обратная фаза C, Тариф 4
		/// </summary>
		[Description("Активная обратная фаза C, Тариф 4")]
		PIcEnergy4 = 1204302,
		/// <summary>
		/// Реактивная прямая фаза C, Тариф 4
		/// </summary>
		[Description("Реактивная прямая фаза C, Тариф 4")]
		QEcEnergy4 = 1204303,
		/// <summary>
		/// Реактивная обратная фаза C, Тариф 4
		/// </summary>
		[Description("Реактивная обратная фаза C, Тариф 4")]
		QIcEnergy4 = 1204304,


		/// <summary>
		/// Мощность активная прямая
		/// </summary>
		[Description("Мощность активная прямая")]
		PEPower = 1200081,
		/// <summary>
		/// Мощность активная обратная
		/// </summary>
		[Description("Мощность активная обратная")]
		PIPower = 1200082,
		/// <summary>
		/// Мощность реактивная прямая
		/// </summary>
		[Description("Мощность реактивная прямая")]
		QEPower = 1200083,
		/// <summary>
		/// Мощность реактивная обратная
		/// </summary>
		[Description("Мощность реактивная обратная")]
		QIPower = 1200084,
		/// <summary>
		/// Мощность полная
		/// </summary>
		[Description("Мощность полная")]
		SPower = 1200087,
		/// <summary>
		/// Косинус фи
		/// </summary>
		[Description("Косинус фи")]
		CosF = 1200095,

		/// <summary>
		/// Мощность активная прямая фаза А
		/// </summary>
		[Description("Мощность активная прямая фаза A")]
		PEaPower = 1200181,
		/// <summary>
		/// Мощность активная обратная фаза А
		/// </summary>
		[Description("Мощность активная обратная фаза A")]
		PIaPower = 1200182,
		/// <summary>
		/// Мощность реактивная прямая фаза А
		/// </summary>
		[Description("Мощность реактивная прямая фаза A")]
		QEaPower = 1200183,
		/// <summary>
		/// Мощность реактивная обратная фаза А
		/// </summary>
		[Description("Мощность реактивная обратная фаза A")]
		QIaPower = 1200184,
		/// <summary>
		/// Мощность полная фаза А
		/// </summary>
		[Description("Мощность полная фаза A")]
		SaPower = 1200187,
		/// <summary>
		/// Косинус фи фаза А
		/// </summary>
		[Description("Косинус фи фаза A")]
		CosFa = 1200195,

		/// <summary>
		/// Мощность активная прямая фаза B
		/// </summary>
		[Description("Мощность активная прямая фаза B")]
		PEbPower = 1200281,
		/// <summary>
		/// Мощность активная обратная фаза B
		/// </summary>
		[Description("Мощность активная обратная фаза B")]
		PIbPower = 1200282,
		/// <summary>
		/// Мощность реактивная прямая фаза B
		/// </summary>
		[Description("Мощность реактивная прямая фаза B")]
		QEbPower = 1200283,
		/// <summary>
		/// Мощность реактивная обратная фаза B
		/// </summary>
		[Description("Мощность реактивная обратная фаза B")]
		QIbPower = 1200284,
		/// <summary>
		/// Мощность полная фаза B
		/// </summary>
		[Description("Мощность полная фаза B")]
		SbPower = 1200287,
		/// <summary>
		/// Косинус фи фаза B
		/// </summary>
		[Description("Косинус фи фаза B")]
		CosFb = 1200295,

		/// <summary>
		/// Мощность активная прямая фаза C
		/// </summary>
		[Description("Мощность активная прямая фаза C")]
		PEcPower = 1200381,
		/// <summary>
		/// Мощность активная обратная фаза C
		/// </summary>
		[Description("Мощность активная обратная фаза C")]
		PIcPower = 1200382,
		/// <summary>
		/// Мощность реактивная прямая фаза C
		/// </summary>
		[Description("Мощность реактивная прямая фаза C")]
		QEcPower = 1200383,
		/// <summary>
		/// Мощность реактивная обратная фаза C
		/// </summary>
		[Description("Мощность реактивная обратная фаза C")]
		QIcPower = 1200384,
		/// <summary>
		/// Мощность полная фаза C
		/// </summary>
		[Description("Мощность полная фаза C")]
		ScPower = 1200387,
		/// <summary>
		/// Косинус фи фаза C
		/// </summary>
		[Description("Косинус фи фаза C")]
		CosFc = 1200395,

		/// <summary>
		/// Частота сети
		/// </summary>
		[Description("Частота сети")]
		F = 1200092,
		/// <summary>
		/// Ток фаза A
		/// </summary>
		[Description("Ток фаза A")]
		Ia = 1200197,
		/// <summary>
		/// Напряжение фаза A
		/// </summary>
		[Description("Напряжение фаза A")]
		Ua = 1200196,
		/// <summary>
		/// Ток фаза B
		/// </summary>
		[Description("Ток фаза B")]
		Ib = 1200297,
		/// <summary>
		/// Напряжение фаза B
		/// </summary>
		[Description("Напряжение фаза B")]
		Ub = 1200296,
		/// <summary>
		/// Ток фаза C
		/// </summary>
		[Description("Ток фаза C")]
		Ic = 1200397,
		/// <summary>
		/// Напряжение фаза C
		/// </summary>
		[Description("Напряжение фаза C")]
		Uc = 1200396,
		/// <summary>
		/// Ток нейтрали
		/// </summary>
		[Description("Ток нейтрали")]
		In = 1200090,
		/// <summary>
		/// Ток КЗ
		/// </summary>
		[Description("Ток КЗ")]
		Ikz = 1200600,


		/// <summary>
		/// Пожар
		/// </summary>
		[Description("Пожар")]
		Fire = 130115,
		/// <summary>
		/// Контроль движения
		/// </summary>
		[Description("Контроль движения")]
		MotionDetection = 130117,
		/// <summary>
		/// Напряжение источника питания
		/// </summary>
		[Description("Напряжение источника питания")]
		UPowerSupply = 130120,
		/// <summary>
		/// Ток нулевой последовательности
		/// </summary>
		[Description("Ток нулевой последовательности")]
		I0 = 130122,
		/// <summary>
		/// Количество отключений
		/// </summary>
		[Description("Количество отключений")]
		NumberOfOutage = 130124,
		/// <summary>
		/// Замыкание на землю
		/// </summary>
		[Description("Замыкание на землю")]
		GroundFault = 130125,
		/// <summary>
		/// Замыкание на землю 1 ступень
		/// </summary>
		[Description("Замыкание на землю 1 ступень")]
		GroundFault_1st = 130266,
		/// <summary>
		/// Замыкание на землю 2 ступень
		/// </summary>
		[Description("Замыкание на землю 2 ступень")]
		GroundFault_2st = 130267,
		/// <summary>
		/// Замыкание на землю 3 ступень
		/// </summary>
		[Description("Замыкание на землю 3 ступень")]
		GroundFault_3st = 130268,
		/// <summary>
		/// Ток нулевой последовательности (предаварийный)
		/// </summary>
		[Description("Ток нулевой последовательности (предаварийный)")]
		I0PreFault = 130126,
		/// <summary>
		/// Ток фазa A (предаварийный)
		/// </summary>
		[Description("Ток фазa A (предаварийный)")]
		IaPreFault = 130127,
		/// <summary>
		/// Ток фазa B (предаварийный)
		/// </summary>
		[Description("Ток фазa B (предаварийный)")]
		IbPreFault = 130128,
		/// <summary>
		/// Ток фазa C (предаварийный)
		/// </summary>
		[Description("Ток фазa C (предаварийный)")]
		IcPreFault = 130129,
		/// <summary>
		/// Режим управления
		/// </summary>
		[Description("Режим управления")]
		ControlMode = 130132,
		/// <summary>
		/// Положение ВЭ
		/// </summary>
		[Description("Положение ВЭ")]
		TrolleyPosition = 130134,
		/// <summary>
		/// Ремонтное положение
		/// </summary>
		[Description("Ремонтное положение")]
		RepairPosition = 130135,
		/// <summary>
		/// Контрольное положение
		/// </summary>
		[Description("Контрольное положение")]
		ControlPosition = 130136,
		/// <summary>
		/// Рабочее положение
		/// </summary>
		[Description("Рабочее положение")]
		WorkingPosition = 130137,
		/// <summary>
		/// Защита от дуговых замыканий
		/// </summary>
		[Description("Защита от дуговых замыканий")]
		ArcFaultProtection = 130138,
		/// <summary>
		/// Автоматическая частотная разгрузка
		/// </summary>
		[Description("Автоматическая частотная разгрузка")]
		AutomaticFrequencyUnloading = 130139,
		/// <summary>
		/// Однофазное замыкание на землю
		/// </summary>
		[Description("Однофазное замыкание на землю")]
		SinglephaseEarthFault = 130140,
		/// <summary>
		/// Логическая защита шин
		/// </summary>
		[Description("Логическая защита шин")]
		LogicBusProtection = 130141,
		/// <summary>
		/// Максимальная токовая защита 1 ступени
		/// </summary>
		[Description("Максимальная токовая защита 1 ступени")]
		OvercurrentProtection_1st = 130142,
		/// <summary>
		/// Токовая отсечка
		/// </summary>
		[Description("Токовая отсечка")]
		CurrentCutoff = 130143,
		/// <summary>
		/// Максимальная токовая защита
		/// </summary>
		[Description("Максимальная токовая защита")]
		OvercurrentProtection = 130144,
		/// <summary>
		/// Максимальная токовая защита 3 ступени
		/// </summary>
		[Description("Максимальная токовая защита 3 ступени")]
		OvercurrentProtection_3st = 130145,
		/// <summary>
		/// Токовая отсечка 2 ступень
		/// </summary>
		[Description("Токовая отсечка 2 ступень")]
		CurrentCutoff_2st = 130146,
		/// <summary>
		/// Токовая отсечка 1 ступень
		/// </summary>
		[Description("Токовая отсечка 1 ступень")]
		CurrentCutoff_1st = 130147,
		/// <summary>
		/// Максимальная токовая защита 2 ступени
		/// </summary>
		[Description("Максимальная токовая защита 2 ступени")]
		OvercurrentProtection_2st = 130148,
		/// <summary>
		/// Земля в сети
		/// </summary>
		[Description("Земля в сети")]
		GroundInLine = 130149,
		/// <summary>
		/// Феррорезонанс
		/// </summary>
		[Description("Феррорезонанс")]
		Ferroresonance = 130150,
		/// <summary>
		/// Низкое напряжение в цепях ТН
		/// </summary>
		[Description("Низкое напряжение в цепях ТН")]
		Umin = 130151,
		/// <summary>
		/// Защита минимального напряжения
		/// </summary>
		[Description("Защита минимального напряжения")]
		UminProtection = 130152,
		/// <summary>
		/// Однофазное замыкание на землю (прямая)
		/// </summary>
		[Description("Однофазное замыкание на землю (прямая)")]
		GroundFaultOnePhaseDirect = 130153,
		/// <summary>
		/// Однофазное замыкание на землю (обратная)
		/// </summary>
		[Description("Однофазное замыкание на землю (обратная)")]
		GroundFaultOnePhaseReverse = 130154,
		/// <summary>
		/// Автоматическая частотная разгрузка 1 очередь
		/// </summary>
		[Description("Автоматическая частотная разгрузка 1 очередь")]
		AutomaticFrequencyUnloading_1st = 130155,
		/// <summary>
		/// Автоматическая частотная разгрузка 2 очередь
		/// </summary>
		[Description("Автоматическая частотная разгрузка 2 очередь")]
		AutomaticFrequencyUnloading_2st = 130156,
		/// <summary>
		/// Автоматическая частотная разгрузка 3 очередь
		/// </summary>
		[Description("Автоматическая частотная разгрузка 3 очередь")]
		AutomaticFrequencyUnloading_3st = 130157,
		/// <summary>
		/// Автоматическая частотная разгрузка 4 очередь
		/// </summary>
		[Description("Автоматическая частотная разгрузка 4 очередь")]
		AutomaticFrequencyUnloading_4st = 130158,
		/// <summary>
		/// Устройство резервирования отказа выключателя
		/// </summary>
		[Description("Устройство резервирования отказа выключателя")]
		SwitchFaultReserveDevice = 130159,
		/// <summary>
		/// Токовая защита нулевой последовательности
		/// </summary>
		[Description("Токовая защита нулевой последовательности")]
		I0Protection = 130160,
		/// <summary>
		/// Неисправность ЦУ
		/// </summary>
		[Description("Неисправность ЦУ")]
		ControlCircuitsFault = 130161,
		/// <summary>
		/// Число отключений при МТЗ
		/// </summary>
		[Description("Число отключений при МТЗ")]
		NumberOfOutageOvercurrentProtection = 130166,
		/// <summary>
		/// Число отключений при ЗЗ
		/// </summary>
		[Description("Число отключений при ЗЗ")]
		NumberOfOutageGroundFault = 130167,
		/// <summary>
		/// Число аварийных отключений
		/// </summary>
		[Description("Число аварийных отключений")]
		NumberOfFailureOutage = 130168,
		/// <summary>
		/// Ток отключения фаза A
		/// </summary>
		[Description("Ток отключения фаза A")]
		IaOnDisconnection = 130169,
		/// <summary>
		/// Ток отключения фаза B
		/// </summary>
		[Description("Ток отключения фаза B")]
		IbOnDisconnection = 130170,
		/// <summary>
		/// Ток отключения фаза C
		/// </summary>
		[Description("Ток отключения фаза C")]
		IcOnDisconnection = 130171,
		/// <summary>
		/// Резервное питание
		/// </summary>
		[Description("Резервное питание")]
		BackupPower = 130173,
		/// <summary>
		/// Обогрев
		/// </summary>
		[Description("Обогрев")]
		Heating = 130174,
		/// <summary>
		/// Автомат АКБ
		/// </summary>
		[Description("Автомат АКБ")]
		AutomatBatteryPack = 130176,
		/// <summary>
		/// Напряжение оперативное
		/// </summary>
		[Description("Напряжение оперативное")]
		OperationalVoltage = 130178,
		/// <summary>
		/// Автомат питания
		/// </summary>
		[Description("Автомат питания")]
		AutomatPowerSupply = 130179,
		/// <summary>
		/// Несанкционированный доступ
		/// </summary>
		[Description("Несанкционированный доступ")]
		UnauthorizedAccess = 130180,
		/// <summary>
		/// Ток прямой последовательности
		/// </summary>
		[Description("Ток прямой последовательности")]
		I_3I1 = 130181,
		/// <summary>
		/// Ток прямой последовательности (предаварийный)
		/// </summary>
		[Description("Ток прямой последовательности (предаварийный)")]
		I_3I1PreFault = 130182,
		/// <summary>
		/// Ток прямой последовательности (аварийный)
		/// </summary>
		[Description("Ток прямой последовательности (аварийный)")]
		I_3I1Fault = 130183,
		/// <summary>
		/// Ток обратной последовательности
		/// </summary>
		[Description("Ток обратной последовательности")]
		I_3I2 = 130184,
		/// <summary>
		/// Ток обратной последовательности (предаварийный)
		/// </summary>
		[Description("Ток обратной последовательности (предаварийный)")]
		I_3I2PreFault = 130185,
		/// <summary>
		/// Ток обратной последовательности (аварийный)
		/// </summary>
		[Description("Ток обратной последовательности (аварийный)")]
		I_3I2Fault = 130186,
		/// <summary>
		/// Напряжение нулевой последовательности (предаварийное)
		/// </summary>
		[Description("Напряжение нулевой последовательности (предаварийное)")]
		U_3U0PreFault = 130187,
		/// <summary>
		/// Напряжение нулевой последовательности (аварийное)
		/// </summary>
		[Description("Напряжение нулевой последовательности (аварийное)")]
		U_3U0Fault = 130188,
		/// <summary>
		/// Напряжение прямой последовательности
		/// </summary>
		[Description("Напряжение прямой последовательности")]
		U_3U1 = 130189,
		/// <summary>
		/// Напряжение прямой последовательности (предаварийное)
		/// </summary>
		[Description("Напряжение прямой последовательности (предаварийное)")]
		U_3U1PreFault = 130190,
		/// <summary>
		/// Напряжение прямой последовательности (аварийное)
		/// </summary>
		[Description("Напряжение прямой последовательности (аварийное)")]
		U_3U1Fault = 130191,
		/// <summary>
		/// Напряжение обратной последовательности
		/// </summary>
		[Description("Напряжение обратной последовательности")]
		U_3U2 = 130192,
		/// <summary>
		/// Напряжение обратной последовательности (предаварийное)
		/// </summary>
		[Description("Напряжение обратной последовательности (предаварийное)")]
		U_3U2PreFault = 130193,
		/// <summary>
		/// Напряжение обратной последовательности (аварийное)
		/// </summary>
		[Description("Напряжение обратной последовательности (аварийное)")]
		U_3U2Fault = 130194,
		/// <summary>
		/// Низкое давление
		/// </summary>
		[Description("Низкое давление")]
		LowPreasure = 130196,
		/// <summary>
		/// Переохлаждение
		/// </summary>
		[Description("Переохлаждение")]
		Overcooling = 130197,
		/// <summary>
		/// Газовая защита
		/// </summary>
		[Description("Газовая защита")]
		GasProtection = 130198,
		/// <summary>
		/// Газовая защита 1 ступени
		/// </summary>
		[Description("Газовая защита 1 ступени")]
		GasProtection1st = 130205,
		/// <summary>
		/// Газовая защита 2 ступени
		/// </summary>
		[Description("Газовая защита 2 ступени")]
		GasProtection2st = 130206,
		/// <summary>
		/// Низкий уровень масла
		/// </summary>
		[Description("Низкий уровень масла")]
		LowOilLevel = 130200,
		/// <summary>
		/// Высокий уровень масла
		/// </summary>
		[Description("Высокий уровень масла")]
		HighOilLevel = 130201,
		/// <summary>
		/// Нет питания заводки пружин
		/// </summary>
		[Description("Нет питания заводки пружин")]
		NoSpringWindingPower = 130202,
		/// <summary>
		/// Пружины не взведены
		/// </summary>
		[Description("Пружины не взведены")]
		SpringsAreNotCocked = 130203,
		/// <summary>
		/// Температура масла
		/// </summary>
		[Description("Температура масла")]
		OilTemperature = 130204,
		/// <summary>
		/// Дифференциальная защита трансформатора
		/// </summary>
		[Description("Дифференциальная защита трансформатора")]
		TransformerDifferentialProtection = 130207,
		/// <summary>
		/// Перегрев
		/// </summary>
		[Description("Перегрев")]
		Overheating = 130209,
		/// <summary>
		/// Перегрев 1 ступени
		/// </summary>
		[Description("Перегрев 1 ступени")]
		Overheating1st = 130210,
		/// <summary>
		/// Перегрев 2 ступени
		/// </summary>
		[Description("Перегрев 2 ступени")]
		Overheating2st = 130211,
		/// <summary>
		/// Перегруз
		/// </summary>
		[Description("Перегруз")]
		Overloading = 130212,
		/// <summary>
		/// Номер ступени
		/// </summary>
		[Description("Номер ступени")]
		StageNumber = 130214,
		/// <summary>
		/// Причина последнего отключения
		/// </summary>
		[Description("Причина последнего отключения")]
		LastTurnOffReason = 130224,
		/// <summary>
		/// Причина последнего включения
		/// </summary>
		[Description("Причина последнего включения")]
		LastTurnOnReason = 130225,
		/// <summary>
		/// Дистанционная защита 1 ступени
		/// </summary>
		[Description("Дистанционная защита 1 ступени")]
		RemoteProtection1st = 130226,
		/// <summary>
		/// Дистанционная защита 2 ступени
		/// </summary>
		[Description("Дистанционная защита 2 ступени")]
		RemoteProtection2st = 130227,
		/// <summary>
		/// Дистанционная защита 3 ступени
		/// </summary>
		[Description("Дистанционная защита 3 ступени")]
		RemoteProtection3st = 130228,
		/// <summary>
		/// Пуск любой защиты
		/// </summary>
		[Description("Пуск любой защиты")]
		SomeProtectionRun = 130229,
		/// <summary>
		/// Отключение от защиты
		/// </summary>
		[Description("Отключение от защиты")]
		TurnedOffBySomeProtection = 130230,
		/// <summary>
		/// Событие
		/// </summary>
		[Description("Событие")]
		Event = 130231,
		/// <summary>
		/// Защита от дуговых замыканий соседней секции шин
		/// </summary>
		[Description("Защита от дуговых замыканий соседней секции шин")]
		CimArtFaultProtectionNeighbor = 130232,
		/// <summary>
		/// Достигнута нижняя ступень
		/// </summary>
		[Description("Достигнута нижняя ступень")]
		MinStepReached = 130236,
		/// <summary>
		/// Достигнута верхняя ступень
		/// </summary>
		[Description("Достигнута верхняя ступень")]
		MaxStepReached = 130237,
		/// <summary>
		/// Низкая температура масла
		/// </summary>
		[Description("Низкая температура масла")]
		LowOilTemp = 130238,
		/// <summary>
		/// Питание Защиты от дуговых замыканий
		/// </summary>
		[Description("Питание Защиты от дуговых замыканий")]
		ArcFaultProtectionPower = 130239,
		/// <summary>
		/// Наличие резервного питания
		/// </summary>
		[Description("Наличие резервного питания")]
		HasReservePower = 130241,
		/// <summary>
		/// Вызов
		/// </summary>
		[Description("Вызов")]
		Calling = 130242,
		/// <summary>
		/// Неисправность батарейки ОЗУ
		/// </summary>
		[Description("Неисправность батарейки ОЗУ")]
		RamBatteryFailure = 130243,
		/// <summary>
		/// Логическая ошибка
		/// </summary>
		[Description("Логическая ошибка")]
		LogicError = 130244,
		/// <summary>
		/// Неисправность внешнего ОЗУ
		/// </summary>
		[Description("Неисправность внешнего ОЗУ")]
		ExternalRamFailure = 130245,
		/// <summary>
		/// Неисправность внешнего ПЗУ
		/// </summary>
		[Description("Неисправность внешнего ПЗУ")]
		ExternalRomFailure = 130246,
		/// <summary>
		/// Неисправность внутреннего ОЗУ
		/// </summary>
		[Description("Неисправность внутреннего ОЗУ")]
		InternalRamFailure = 130247,
		/// <summary>
		/// Неисправность внутреннего ПЗУ
		/// </summary>
		[Description("Неисправность внутреннего ПЗУ")]
		InternalRomFailure = 130248,
		/// <summary>
		/// Неисправность эталона 1
		/// </summary>
		[Description("Неисправность эталона 1")]
		Reference1Failure = 130249,
		/// <summary>
		/// Неисправность эталона 2
		/// </summary>
		[Description("Неисправность эталона 2")]
		Reference2Failure = 130250,
		/// <summary>
		/// Наличие логической ошибки
		/// </summary>
		[Description("Наличие логической ошибки")]
		HasLogicalError = 130251,
		/// <summary>
		/// Готовность
		/// </summary>
		[Description("Готовность")]
		IsReady = 130252,
		/// <summary>
		/// Уровень заряда АКБ
		/// </summary>
		[Description("Уровень заряда АКБ")]
		BatteryLevel = 130253,
		/// <summary>
		/// Температура обмотки фазы A
		/// </summary>
		[Description("Температура обмотки фазы A")]
		WindingTemperatureA = 130254,
		/// <summary>
		/// Температура обмотки фазы B
		/// </summary>
		[Description("Температура обмотки фазы B")]
		WindingTemperatureB = 130255,
		/// <summary>
		/// Температура обмотки фазы C
		/// </summary>
		[Description("Температура обмотки фазы C")]
		WindingTemperatureC = 130256,
		/// <summary>
		/// Емкость АКБ
		/// </summary>
		[Description("Емкость АКБ")]
		BatteryCapacity = 130257,
		/// <summary>
		/// Температура магнитопровода
		/// </summary>
		[Description("Температура магнитопровода")]
		ConductorTemperature = 130258,
		/// <summary>
		/// Срабатывание любой защиты
		/// </summary>
		[Description("Срабатывание любой защиты")]
		AnyProtection = 130259,
		/// <summary>
		/// Самопроизвольное отключение
		/// </summary>
		[Description("Самопроизвольное отключение")]
		UnintentionalDisconnect = 130260,
		/// <summary>
		/// Внешнее отключение
		/// </summary>
		[Description("Внешнее отключение")]
		ExternalDisconnect = 130261,
		/// <summary>
		/// Дистанционное управление
		/// </summary>
		[Description("Дистанционное управление")]
		RemoteControl = 130262,
		/// <summary>
		/// Оперативное управление
		/// </summary>
		[Description("Оперативное управление")]
		OperationalControl = 130263,
		/// <summary>
		/// Отключение по АВР
		/// </summary>
		[Description("Отключение по АВР")]
		DisconnectByAvr = 130264,
		/// <summary>
		/// Отключение с запретом АПВ
		/// </summary>
		[Description("Отключение с запретом АПВ")]
		DisconnectWithApvProhibition = 130269,
		/// <summary>
		/// Отключение с запретом АВР
		/// </summary>
		[Description("Отключение с запретом АВР")]
		DisconnectWithAvrProhibition = 130270,
		/// <summary>
		/// Срабатывание
		/// </summary>
		[Description("Срабатывание")]
		Triggering = 130271,
		/// <summary>
		/// Направленная токовая защита нулевой последовательности
		/// </summary>
		[Description("Направленная токовая защита нулевой последовательности")]
		DirectedI0Protection = 130272,
		/// <summary>
		/// Отключение от АПВ
		/// </summary>
		[Description("Отключение от АПВ")]
		DisconnectByAvpEnabled = 130273,
		/// <summary>
		/// Включение от АПВ
		/// </summary>
		[Description("Включение от АПВ")]
		ConnectByAvpEnabled = 130274,
		/// <summary>
		/// Отключение от АВР
		/// </summary>
		[Description("Отключение от АВР")]
		DisconnectByAvrEnabled = 130275,
		/// <summary>
		/// Включение от АВР
		/// </summary>
		[Description("Включение от АВР")]
		ConnectByAvrEnabled = 130276,
		/// <summary>
		/// Объем холодной воды
		/// </summary>
		[Description("Объем холодной воды")]
		ColdWaterVolume = 130277,
		/// <summary>
		/// Объем горячей воды
		/// </summary>
		[Description("Объем горячей воды")]
		HotWaterVolume = 130278,
		/// <summary>
		/// Объем газа
		/// </summary>
		[Description("Объем газа")]
		GasVolume = 130279,
		/// <summary>
		/// Срабатывание основных защит
		/// </summary>
		[Description("Срабатывание основных защит")]
		MainProtectionsTriggered = 130280,
		/// <summary>
		/// Неисправность основных защит
		/// </summary>
		[Description("Неисправность основных защит")]
		MainProtectionsFailure = 130281,
		/// <summary>
		/// Срабатывание резервных защит
		/// </summary>
		[Description("Срабатывание резервных защит")]
		ReserveProtectionsTriggered = 130282,
		/// <summary>
		/// Неисправность резервных защит
		/// </summary>
		[Description("Неисправность резервных защит")]
		ReserveProtectionsFailure = 130283,
		/// <summary>
		/// Сбой индикации положения
		/// </summary>
		[Description("Сбой индикации положения")]
		SwitchPositionFailure = 130284,
		/// <summary>
		/// Ресурс РПН (исчерпан)
		/// </summary>
		[Description("Ресурс РПН (исчерпан)")]
		RPNResourceExhausted = 130285,
		/// <summary>
		/// Регулирование блокировано
		/// </summary>
		[Description("Регулирование блокировано")]
		RegulationBlocked = 130286,
		/// <summary>
		/// Высокое давление
		/// </summary>
		[Description("Высокое давление")]
		HighPreasure = 130289,
		/// <summary>
		/// Включение по АВР
		/// </summary>
		[Description("Включение по АВР")]
		ConnectByAvr = 130265,
		/// <summary>
		/// Наличие КЗ
		/// </summary>
		[Description("Наличие КЗ")]
		ShortCircuitDetected = 1200906,
		/// <summary>
		/// Дифференциальный ток 
		/// </summary>
		[Description("Дифференциальный ток")]		
		Idiff = 1200091,

		/// <summary>
		/// Температура
		/// </summary>
		[Description("Температура")]
		T = 1200900,
		/// <summary>
		/// Разница времени
		/// </summary>
		[Description("Разница времени")]
		TimeDiff = 1200902,
		/// <summary>
		/// Регистр статуса
		/// </summary>
		[Description("Регистр статуса")]
		StatusRegister = 1200903,
		/// <summary>
		/// Регистр аппаратных ошибок
		/// </summary>
		[Description("Регистр аппаратных ошибок")]
		HardwareFaltRegister = 1200904,

		/// <summary>
		/// Активная суммарная
		/// </summary>
		[Description("Активная суммарная")]
		PEnergy = 1200005,
		/// <summary>
		/// Реактивная суммарная
		/// </summary>
		[Description("Реактивная суммарная")]
		QEnergy = 1200006,
		/// <summary>
		/// Полная суммарная
		/// </summary>
		[Description("Полная суммарная")]
		SEnergy = 1200007,

		/// <summary>
		/// Дата
		/// </summary>
		[Description("Дата")]
		Date = 1210000,
		/// <summary>
		/// Качество связи
		/// </summary>
		[Description("Качество связи")]
		ConnectionQuality = 1210001,
		/// <summary>
		/// Трафик
		/// </summary>
		[Description("Трафик")]
		Traffic = 1210002,

		/// <summary>
		/// Интегральное значение
		/// </summary>
		[Description("Интегральное значение")]
		IntegralMeasure = 1210003,
		/// <summary>
		/// Дискретное значение
		/// </summary>
		[Description("Дискретное значение")]
		DiscreteMeasure = 1210004,
		/// <summary>
		/// Температура воздуха
		/// </summary>
		[Description("Температура воздуха")]
		AirTemperature = 1200905,

		/// <summary>
		/// Аналоговое измерение
		/// </summary>
		[Description("Аналоговое измерение")]
		CimAnalogMeasure = 130049,
		/// <summary>
		/// Дискретное измерение СИМ
		/// </summary>
		[Description("Дискретное измерение СИМ")]
		CimDiscreteMeasure = 130050,
		/// <summary>
		/// Накопительное аналоговое измерение
		/// </summary>
		[Description("Накопительное аналоговое измерение")]
		CimIntegralAnalogMeasure = 130051,
		/// <summary>
		/// Накопительное дискретное измерение
		/// </summary>
		[Description("Накопительное дискретное измерение")]
		CimIntegralDiscreteMeasure = 130215,
		/// <summary>
		/// Логическое измерение
		/// </summary>
		[Description("Логическое измерение")]
		CimLogicalMeasure = 130199,

		/// <summary>
		/// Дебит жидкости м3
		/// </summary>
		[Description("Дебит жидкости м3")]
		DebitLiquid = 100024,
		/// <summary>
		/// Дебит газа м3
		/// </summary>
		[Description("Дебит газа м3")]
		DebitGas = 100124,
		/// <summary>
		/// Температура газа на входе
		/// </summary>
		[Description("Температура газа на входе")]
		TempGasIn = 100125,
		/// <summary>
		/// Температура газа на выходе
		/// </summary>
		[Description("Температура газа на выходе")]
		TempGasOut = 100126,
		/// <summary>
		/// План УРЭ на объем жидкости
		/// </summary>
		[Description("План УРЭ на объем жидкости")]
		PlanUreDebitLiquid = 100128,
		/// <summary>
		/// План УРЭ на тонны
		/// </summary>
		[Description("План УРЭ на тонны")]
		PlanUreDebitOil = 100129,
		/// <summary>
		/// Плотность газа
		/// </summary>
		[Description("Плотность газа")]
		GasDensity = 100130,
		/// <summary>
		/// Дебит жидкости тонны
		/// </summary>
		[Description("Дебит жидкости тонны")]
		DebitLiquidTn = 100025,
		/// <summary>
		/// Давление на входе
		/// </summary>
		[Description("Давление на входе")]
		InPressure = 100026,
		/// <summary>
		/// Давление на выходе
		/// </summary>
		[Description("Давление на выходе")]
		OutPressure = 100027,
		/// <summary>
		/// Состояние
		/// </summary>
		[Description("Состояние")]
		State = 100028,
		/// <summary>
		/// Активная прямая расчетная
		/// </summary>
		[Description("Активная прямая расчетная")]
		PEnergyCalc = 100030,
		/// <summary>
		/// КПД насоса расч
		/// </summary>
		[Description("КПД насоса расч")]
		EffPumpCalc = 100031,
		/// <summary>
		/// КПД насоса факт
		/// </summary>
		[Description("КПД насоса факт")]
		EffPumpFact = 100032,
		/// <summary>
		/// Мощность на валу электродвигателя
		/// </summary>
		[Description("Мощность на валу электродвигателя")]
		MotorShaftPower = 100033,
		/// <summary>
		/// КПД эл. двигателя от загрузки
		/// </summary>
		[Description("КПД эл. двигателя от загрузки")]
		EffMotorOfLoad = 100034,
		/// <summary>
		/// Энергия ВНР
		/// </summary>
		[Description("Энергия ВНР")]
		EnergyVNR = 130076,
		/// <summary>
		/// Энергия ВНР/Ч
		/// </summary>
		[Description("Энергия ВНР/Ч")]
		EnergyVNRf = 130077,
		/// <summary>
		/// Откл. факт. КПД от ср.
		/// </summary>
		[Description("Откл. факт. КПД от ср.")]
		EffDeviationByAve = 100065,
		/// <summary>
		/// Дата ВНР
		/// </summary>
		[Description("Дата ВНР")]
		EnergyVNRDate = 100064,
		/// <summary>
		/// Наработка
		/// </summary>
		[Description("Наработка")]
		Worktime = 100035,
		/// <summary>
		/// Расч. канал
		/// </summary>
		[Description("Расч. канал")]
		CalcChannel = 100037,
		/// <summary>
		/// Плотность жидкости
		/// </summary>
		[Description("Плотность жидкости")]
		DensityLiquid = 100038,
		/// <summary>
		/// Плотность нефти
		/// </summary>
		[Description("Плотность нефти")]
		DensityOil = 100050,
		/// <summary>
		/// Дебит нефти
		/// </summary>
		[Description("Дебит нефти")]
		DebitOil = 100051,
		/// <summary>
		/// Глубина спуска
		/// </summary>
		[Description("Глубина спуска")]
		TubingDepth = 100052,
		/// <summary>
		/// Массовая обводненность нефти
		/// </summary>
		[Description("Массовая обводненность нефти")]
		WateringOil = 100053,
		/// <summary>
		/// Буферное давление
		/// </summary>
		[Description("Буферное давление")]
		BufferPressure = 100054,
		/// <summary>
		/// Затрубное давление
		/// </summary>
		[Description("Затрубное давление")]
		AnnularPressure = 100055,
		/// <summary>
		/// Динамический уровень
		/// </summary>
		[Description("Динамический уровень")]
		DynamicHead = 100056,
		/// <summary>
		/// Рабочий ток электродвигателя
		/// </summary>
		[Description("Рабочий ток электродвигателя")]
		WorkCurrent = 100057,
		/// <summary>
		/// Диаметр НКТ
		/// </summary>
		[Description("Диаметр НКТ")]
		DiametrNKT = 100059,
		/// <summary>
		/// Сечение кабеля
		/// </summary>
		[Description("Сечение кабеля")]
		SquareOfCableCrossSection = 100060,
		/// <summary>
		/// Длина НКТ
		/// </summary>
		[Description("Длина НКТ")]
		LengthNKT = 100061,
		/// <summary>
		/// Напряжение отпайки
		/// </summary>
		[Description("Напряжение отпайки")]
		VoltageTap = 100062,
		/// <summary>
		/// Частота вращения
		/// </summary>
		[Description("Частота вращения")]
		FreqSpeed = 100063,

		/// <summary>
		/// % активности диска
		/// </summary>
		[Description("% активности диска")]
		DiskActivity = 1210006,
		/// <summary>
		/// % активности диска при записи
		/// </summary>
		[Description("% активности диска при записи")]
		WriteDiskActivity = 1210008,
		/// <summary>
		/// % активности диска при чтении
		/// </summary>
		[Description("% активности диска при чтении")]
		ReadDiskActivity = 1210009,
		/// <summary>
		/// Доступно байт
		/// </summary>
		[Description("Доступно байт")]
		BytesAvailable = 1210005,
		/// <summary>
		/// Скорость записи на диск (байт/с)
		/// </summary>
		[Description("Скорость записи на диск (байт/с)")]
		DiskWriteSpeed = 1210012,
		/// <summary>
		/// Скорость обмена с диском (байт/с)
		/// </summary>
		[Description("Скорость обмена с диском (байт/с)")]
		DiskReadWriteSpeed = 1210010,
		/// <summary>
		/// Скорость чтения с диска (байт/с)
		/// </summary>
		[Description("Скорость чтения с диска (байт/с)")]
		DiskReadSpeed = 1210011,
		/// <summary>
		/// Среднее время записи на диск
		/// </summary>
		[Description("Среднее время записи на диск")]
		AverageDiskWriteTime = 1210017,
		/// <summary>
		/// Среднее время обмена с диском
		/// </summary>
		[Description("Среднее время обмена с диском")]
		AverageDiskExchangeTime = 1210019,
		/// <summary>
		/// Среднее время чтения с диска
		/// </summary>
		[Description("Среднее время чтения с диска")]
		AverageDiskReadTime = 1210018,
		/// <summary>
		/// Средняя длина очереди диска
		/// </summary>
		[Description("Средняя длина очереди диска")]
		AverageDiskQueueLength = 1210013,
		/// <summary>
		/// Средняя длина очереди записи на диск
		/// </summary>
		[Description("Средняя длина очереди записи на диск")]
		AverageDiskWriteQueueLength = 1210015,
		/// <summary>
		/// Средняя длина очереди чтения с диска
		/// </summary>
		[Description("Средняя длина очереди чтения с диска")]
		AverageDiskReadQueueLength = 1210014,
		/// <summary>
		/// % использования выделенной памяти
		/// </summary>
		[Description("% использования выделенной памяти")]
		AllocatedMemoryUsage = 1210020,
		/// <summary>
		/// Обмен страниц/с
		/// </summary>
		[Description("Обмен страниц/с")]
		ExchangePagesRate = 1210007,
		/// <summary>
		/// % загруженности процессора
		/// </summary>
		[Description("% загруженности процессора")]
		CPUUsage = 1210016,
		/// <summary>
		/// I/O запись в сек
		/// </summary>
		[Description("I/O запись в сек")]
		WriteIOSpeed = 1210025,
		/// <summary>
		/// I/O обмен в сек
		/// </summary>
		[Description("I/O обмен в сек")]
		ReadWriteIOSpeed = 1210027,
		/// <summary>
		/// I/O чтение в сек
		/// </summary>
		[Description("I/O чтение в сек")]
		ReadIOSpeed = 1210026,
		/// <summary>
		/// Объем исключительного пользования
		/// </summary>
		[Description("Объем исключительного пользования")]
		PrivateBytes = 1210021,
		/// <summary>
		/// Счетчик дескрипторов
		/// </summary>
		[Description("Счетчик дескрипторов")]
		HandlesCount = 1210022,
		/// <summary>
		/// Счетчик потоков
		/// </summary>
		[Description("Счетчик потоков")]
		ThreadsCount = 1210023,
		/// <summary>
		/// Частный рабочий набор
		/// </summary>
		[Description("Частный рабочий набор")]
		PrivateWorkingSet = 1210024,
		/// <summary>
		/// Активные потери ээ
		/// </summary>
		[Description("Активные потери ээ")]
		ActiveEnergyLosses = 1210028,

		/// <summary>
		/// Положение КА
		/// </summary>
		[Description("Положение КА")]
		SwitchPosition = 130059,
		/// <summary>
		/// Положение отпайки
		/// </summary>
		[Description("Положение отпайки")]
		TapPosition = 130093,
		/// <summary>
		/// Наличие оперативного напряжения
		/// </summary>
		[Description("Наличие оперативного напряжения")]
		IsOperatingVoltage = 130094,
		/// <summary>
		/// В работе
		/// </summary>
		[Description("В работе")]
		IsOn = 130086,
		/// <summary>
		/// Реле положения включено
		/// </summary>
		[Description("Реле положения включено")]
		RelayPositionOn = 130216,
		/// <summary>
		/// Реле положения отключено
		/// </summary>
		[Description("Реле положения отключено")]
		RelayPositionOff = 130217,
		/// <summary>
		/// Основной ввод
		/// </summary>
		[Description("Основной ввод")]
		MainInput = 130218,
		/// <summary>
		/// Резервный ввод
		/// </summary>
		[Description("Резервный ввод")]
		ReserveInput = 130219,
		/// <summary>
		/// Положение АВР
		/// </summary>
		[Description("Положение АВР")]
		AvrPosition = 130220,
		/// <summary>
		/// Предупреждение
		/// </summary>
		[Description("Предупреждение")]
		Warning = 130221,
		/// <summary>
		/// Класс фазных токов
		/// </summary>
		[Description("Класс фазных токов")]
		ClassPhaseCurrent = 130222,
		/// <summary>
		/// Класс фазных напряжений
		/// </summary>
		[Description("Класс фазных напряжений")]
		ClassPhaseVoltage = 130223,
		/// <summary>
		/// Наличие аварии
		/// </summary>
		[Description("Наличие аварии")]
		IsFailure = 130087,
		/// <summary>
		/// Режим работы - автоматический
		/// </summary>
		[Description("Режим работы - автоматический")]
		IsAutomaticMode = 130088,
		/// <summary>
		/// Готовность привода
		/// </summary>
		[Description("Готовность привода")]
		DriveReadiness = 130110,
		/// <summary>
		/// Аварийное отключение
		/// </summary>
		[Description("Аварийное отключение")]
		EmergencyShutdown = 130111,

		/// <summary>
		/// Неисправность
		/// </summary>
		[Description("Неисправность")]
		Failure = 1210035,
		/// <summary>
		/// Активная прямая коррекция
		/// </summary>
		[Description("Активная прямая коррекция")]
		PEEnergyCorr = 1210036,
		/// <summary>
		/// Неверное чередование фаз
		/// </summary>
		[Description("Неверное чередование фаз")]
		WrongPhaseOrdering = 1210037,
		/// <summary>
		/// Отсутствует напряжение фазы A
		/// </summary>
		[Description("Отсутствует напряжение фазы A")]
		NoUa = 1210039,
		/// <summary>
		/// Отсутствует напряжение фазы B
		/// </summary>
		[Description("Отсутствует напряжение фазы B")]
		NoUb = 1210040,
		/// <summary>
		/// Отсутствует напряжение фазы C
		/// </summary>
		[Description("Отсутствует напряжение фазы C")]
		NoUc = 1210041,
		/// <summary>
		/// Наличие тока фазы A при отсутствии напряжения фазы
		/// </summary>
		[Description("Наличие тока фазы A при отсутствии напряжения фазы")]
		IaWithoutUa = 1210042,
		/// <summary>
		/// Наличие тока фазы B при отсутствии напряжения фазы
		/// </summary>
		[Description("Наличие тока фазы B при отсутствии напряжения фазы")]
		IbWithoutUb = 1210043,
		/// <summary>
		/// Наличие тока фазы C при отсутствии напряжения фазы
		/// </summary>
		[Description("Наличие тока фазы C при отсутствии напряжения фазы")]
		IcWithoutUc = 1210044,
		/// <summary>
		/// Открыта крышка измерительной части счетчика
		/// </summary>
		[Description("Открыта крышка измерительной части счетчика")]
		CalculationAreaCoverOpened = 1210045,
		/// <summary>
		/// Открыта клеммная крышка
		/// </summary>
		[Description("Открыта клеммная крышка")]
		TerminalCoverOpened = 1210046,
		/// <summary>
		/// Батарея часов разряжена
		/// </summary>
		[Description("Батарея часов разряжена")]
		ClockBatteryLowVoltage = 1210047,
		/// <summary>
		/// Влияние магнитного поля
		/// </summary>
		[Description("Влияние магнитного поля")]
		MagneticFieldImpact = 1210048,
		/// <summary>
		/// Аварийное отключение реле по температуре
		/// </summary>
		[Description("Аварийное отключение реле по температуре")]
		RelaySwitchOffByTemperature = 1210049,
		/// <summary>
		/// Присутствует напряжение фазы A после отключения реле
		/// </summary>
		[Description("Присутствует напряжение фазы A после отключения реле")]
		HasUaAfterSwitchedOffRelay = 1210050,
		/// <summary>
		/// Присутствует напряжение фазы B после отключения реле
		/// </summary>
		[Description("Присутствует напряжение фазы B после отключения реле")]
		HasUbAfterSwitchedOffRelay = 1210051,
		/// <summary>
		/// Присутствует напряжение фазы C после отключения реле
		/// </summary>
		[Description("Присутствует напряжение фазы C после отключения реле")]
		HasUcAfterSwitchedOffRelay = 1210052,
		/// <summary>
		/// Неисправна микросхема часов реального времени
		/// </summary>
		[Description("Неисправна микросхема часов реального времени")]
		RTCChipFailure = 1210053,
		/// <summary>
		/// Неисправна микросхема вычислителя
		/// </summary>
		[Description("Неисправна микросхема вычислителя")]
		CalculationChipFailure = 1210054,
		/// <summary>
		/// Отсутствует энергонезависимое питание часов реального времени
		/// </summary>
		[Description("Отсутствует энергонезависимое питание часов реального времени")]
		NoClockNonVolatilePower = 1210055,
		/// <summary>
		/// Ошибка подключения счетчика в цепь напряжения
		/// </summary>
		[Description("Ошибка подключения счетчика в цепь напряжения")]
		WrongConnectionVoltageCircuit = 1210056,
		/// <summary>
		/// Неисправен модуль PLC
		/// </summary>
		[Description("Неисправен модуль PLC")]
		PLCModuleFailure = 1210057,
		/// <summary>
		/// Неисправен модуль ZigBee
		/// </summary>
		[Description("Неисправен модуль ZigBee")]
		ZigBeeModuleFailure = 1210058,
		/// <summary>
		/// Неисправен модуль RF
		/// </summary>
		[Description("Неисправен модуль RF")]
		RFModuleFailure = 1210059,
		/// <summary>
		/// Неисправен модуль GSM
		/// </summary>
		[Description("Неисправен модуль GSM")]
		GSMModuleFailure = 1210060,
		/// <summary>
		/// Неисправен модуль Ethernet
		/// </summary>
		[Description("Неисправен модуль Ethernet")]
		EthernetModuleFailure = 1210061,
		/// <summary>
		/// Наличие дифференциального тока
		/// </summary>
		[Description("Наличие дифференциального тока")]
		IDiffDetected = 1210062,
		/// <summary>
		/// Наличие тока при отсутствии напряжения
		/// </summary>
		[Description("Наличие тока при отсутствии напряжения")]
		IWithoutU = 1210063,
		/// <summary>
		/// Отсутствует напряжение
		/// </summary>
		[Description("Отсутствует напряжение")]
		NoU = 1210064,
		/// <summary>
		/// Присутствует напряжение после отключения реле
		/// </summary>
		[Description("Присутствует напряжение после отключения реле")]
		HasUAfterSwitchedOffRelay = 1210065,
		/// <summary>
		/// Включен режим УСПД
		/// </summary>
		[Description("Включен режим УСПД")]
		UspdModeTurnedOn = 1210066,
		/// <summary>
		/// The members from here through PollCycleTime take consecutive codes from 1210067 to
		/// 1210084. None of them has a Description attribute.
		/// </summary>
		IsActivated = 1210067,
		/// <summary>
		/// HasConnection takes 1210068, the code directly after IsActivated.
		/// </summary>
		HasConnection = 1210068,
		/// <summary>
		/// ActivatedCount and DeactivatedCount use adjacent codes, 1210069 and 1210070.
		/// </summary>
		ActivatedCount = 1210069,
		DeactivatedCount = 1210070,
		/// <summary>
		/// DevicesCount takes 1210071.
		/// </summary>
		DevicesCount = 1210071,
		/// <summary>
		/// HasConnectionCount and NoConnectionCount use adjacent codes, 1210072 and 1210073.
		/// </summary>
		HasConnectionCount = 1210072,
		NoConnectionCount = 1210073,
		/// <summary>
		/// PolledCount takes 1210074.
		/// </summary>
		PolledCount = 1210074,
		/// <summary>
		/// QueriesCount and AnswersCount use adjacent codes, 1210075 and 1210076.
		/// </summary>
		QueriesCount = 1210075,
		AnswersCount = 1210076,
		/// <summary>
		/// The names SendedKBytes and ReceivedKBytes say kilobytes, while BytesAvailable elsewhere
		/// is labelled in bytes. Keep units consistent with the name when storing values.
		/// </summary>
		SendedKBytes = 1210077,
		ReceivedKBytes = 1210078,
		/// <summary>
		/// InPolling takes 1210079.
		/// </summary>
		InPolling = 1210079,
		/// <summary>
		/// DiskSize and DiskFree use adjacent codes, 1210080 and 1210081.
		/// </summary>
		DiskSize = 1210080,
		DiskFree = 1210081,
		/// <summary>
		/// RamSize and RamFree use adjacent codes, 1210082 and 1210083.
		/// </summary>
		RamSize = 1210082,
		RamFree = 1210083,
		/// <summary>
		/// PollCycleTime takes 1210084, the last code in this run and the highest value in the
		/// enum.
		/// </summary>
		PollCycleTime = 1210084,
		/// <summary>
		/// Наработка корр
		/// </summary>
		[Description("Наработка корр")]
		WorktimeCorr = 100049,
		/// <summary>
		/// Виброускорение
		/// </summary>
		[Description($"Виброускорение")]
		VibrationAcceleration = 1200601,
		/// <summary>
		/// Виброскорость
		/// </summary>
		[Description($"Виброскорость")]
		VibrationVelocity = 1200602,
		/// <summary>
		/// Виброускорение в оси X
		/// </summary>
		[Description($"Виброускорение в оси X")]
		VibrationAccelerationX = 1200603,
		/// <summary>
		/// Виброускорение в оси Y
		/// </summary>
		[Description($"Виброускорение в оси Y")]
		VibrationAccelerationY = 1200604,
		/// <summary>
		/// Виброускорение в оси Z
		/// </summary>
		[Description($"Виброускорение в оси Z")]
		VibrationAccelerationZ = 1200605
	}
}
