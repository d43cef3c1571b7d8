namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class RegisterClass
	{
		public const SpodesClass CID = SpodesClass.Register;
		public static class Attr
		{
			/// <summary>
			/// Value is the raw number, and the quantity is Value × 10^scaler, with the scaler
			/// taken from ScalerUnit. For example, raw 2301 with scaler −1 gives 230.1.
			/// NeedReadScaler reports when this applies.
			/// </summary>
			public const byte Value = 2;
			public const byte ScalerUnit = 3;
		}

		public static class LN
		{
			#region Текущие показания

			#region В частности режиме путь доступа - сигнальный критерий отклонения. Unit код А

			/// <summary>
			/// Per-phase codes add 20, 40 and 60 to group C of the total. Iph is C=11, so Ia, Ib
			/// and Ic are 31, 51 and 71. The same offsets hold for the phase voltages, power
			/// factors, powers and energies below.
			/// </summary>
			public const string Iph = "1.0.11.7.0.255"; // ТОКИ ФАЗ (current scalar)
			public const string Ia = "1.0.31.7.0.255";
			public const string Ib = "1.0.51.7.0.255";
			public const string Ic = "1.0.71.7.0.255";
			public const string In = "1.0.91.7.0.255";

			/// <summary>
			/// In, Idiff and IdiffPercent all use C=91 and differ only in group E (0, 131, 132), so
			/// all six groups must be compared.
			/// </summary>
			public const string Idiff = "1.0.91.7.131.255"; //Значение по модулю вычисленных токов дифференциального ток (высокая чувствительность)
			public const string IdiffPercent = "1.0.91.7.132.255"; //Значение в % вычисленных токов дифференциального тока (высокая чувствительность)

			#endregion

			#region В частности режиме путь доступа - сигнальный критерий отклонения. Unit код V (вольт) напряжения

			public const string Uph = "1.0.12.7.0.255"; //НАПРЯЖЕНИЯ ФАЗ (voltage scalar)
			public const string Ua = "1.0.32.7.0.255";
			public const string Ub = "1.0.52.7.0.255";
			public const string Uc = "1.0.72.7.0.255";

			/// <summary>
			/// Line-to-line voltages use C=124, 125 and 126 and do not follow the +20/+40/+60 phase
			/// pattern.
			/// </summary>
			public const string Uab = "1.0.124.7.0.255"; //межфазные напряжения (voltage scalar)
			public const string Ubc = "1.0.125.7.0.255";
			public const string Uca = "1.0.126.7.0.255";

			#endregion

			#region В частности режиме путь доступа - сигнальный критерий отклонения. Unit код N (безразмерная величина)

			public const string CosFa = "1.0.33.7.0.255"; //коэффициенты мощности ФАЗ и средний
			public const string CosFb = "1.0.53.7.0.255";
			public const string CosFc = "1.0.73.7.0.255";
			public const string CosF = "1.0.13.7.0.255";

			/// <summary>
			/// Frequency is single-valued and has no per-phase codes.
			/// </summary>
			public const string F = "1.0.14.7.0.255";

			#endregion

			#region В частности режиме путь доступа - сигнальный критерий отклонения. Unit код W */W_h/VAr/kVAr/Var_h/kVAr_h/VA/kVA для мощностей. Прочие параметры не указаны.

			public const string S = "1.0.9.7.0.255"; //ПОЛНЫЕ МОЩНОСТИ ФАЗ (power scalar)
			public const string Sa = "1.0.29.7.0.255";
			public const string Sb = "1.0.49.7.0.255";
			public const string Sc = "1.0.69.7.0.255";

			public const string P = "1.0.1.7.0.255";//АКТИВНЫЕ МОЩНОСТИ ФАЗ
			public const string Pa = "1.0.21.7.0.255";
			public const string Pb = "1.0.41.7.0.255";
			public const string Pc = "1.0.61.7.0.255";

			public const string Q = "1.0.3.7.0.255";//РЕАКТИВНЫЕ МОЩНОСТИ ФАЗ
			public const string Qa = "1.0.23.7.0.255";
			public const string Qb = "1.0.43.7.0.255";
			public const string Qc = "1.0.63.7.0.255";

			#endregion
			#endregion

			#region Активная энергия. Unit 30 (WH)

			/// <summary>
			/// Group D is 8 for energies against 7 for the instantaneous values above. Group E is
			/// the tariff: 0 for the total and 1 to 8 for tariffs 1 to 8.
			/// </summary>
			public const string PE = "1.0.1.8.0.255"; //Активная энергия в режиме импорт со знаком +
			public const string PE1 = "1.0.1.8.1.255"; //Тариф 1
			public const string PE2 = "1.0.1.8.2.255"; //Тариф 2
			public const string PE3 = "1.0.1.8.3.255"; //Тариф 3
			public const string PE4 = "1.0.1.8.4.255"; //Тариф 4
			public const string PE5 = "1.0.1.8.5.255"; //Тариф 5
			public const string PE6 = "1.0.1.8.6.255"; //Тариф 6
			public const string PE7 = "1.0.1.8.7.255"; //Тариф 7
			public const string PE8 = "1.0.1.8.8.255"; //Тариф 8

			public const string PEa = "1.0.21.8.0.255"; //Активная энергия в режиме импорт со знаком + фазы А
			public const string PEb = "1.0.41.8.0.255"; //Активная энергия в режиме импорт со знаком + фазы В
			public const string PEc = "1.0.61.8.0.255"; //Активная энергия в режиме импорт со знаком + фазы С

			public const string PI = "1.0.2.8.0.255"; //Активная энергия в режиме экспорт со знаком +
			public const string PI1 = "1.0.2.8.1.255"; //Тариф 1
			public const string PI2 = "1.0.2.8.2.255"; //Тариф 2
			public const string PI3 = "1.0.2.8.3.255"; //Тариф 3
			public const string PI4 = "1.0.2.8.4.255"; //Тариф 4
			public const string PI5 = "1.0.2.8.5.255"; //Тариф 5
			public const string PI6 = "1.0.2.8.6.255"; //Тариф 6
			public const string PI7 = "1.0.2.8.7.255"; //Тариф 7
			public const string PI8 = "1.0.2.8.8.255"; //Тариф 8

			public const string PIa = "1.0.22.8.0.255"; //Активная энергия в режиме экспорт со знаком + фазы А
			public const string PIb = "1.0.42.8.0.255"; //Активная энергия в режиме экспорт со знаком + фазы В
			public const string PIc = "1.0.62.8.0.255"; //Активная энергия в режиме экспорт со знаком + фазы С


			#endregion

			#region Реактивная энергия. Unit 32 (VARH)

			/// <summary>
			/// Reactive codes repeat the active layout with C shifted by 2: import C=3 against 1,
			/// export C=4 against 2.
			/// </summary>
			public const string QE = "1.0.3.8.0.255"; //Реактивная энергия в режиме импорт
			public const string QE1 = "1.0.3.8.1.255"; //Тариф 1
			public const string QE2 = "1.0.3.8.2.255"; //Тариф 2
			public const string QE3 = "1.0.3.8.3.255"; //Тариф 3
			public const string QE4 = "1.0.3.8.4.255"; //Тариф 4
			public const string QE5 = "1.0.3.8.5.255"; //Тариф 5
			public const string QE6 = "1.0.3.8.6.255"; //Тариф 6
			public const string QE7 = "1.0.3.8.7.255"; //Тариф 7
			public const string QE8 = "1.0.3.8.8.255"; //Тариф 8

			public const string QEa = "1.0.23.8.0.255"; //Реактивная энергия в режиме импорт фазы А
			public const string QEb = "1.0.43.8.0.255"; //Реактивная энергия в режиме импорт фазы В
			public const string QEc = "1.0.63.8.0.255"; //Реактивная энергия в режиме импорт фазы С

			public const string QI = "1.0.4.8.0.255"; //Реактивная энергия в режиме экспорт
			public const string QI1 = "1.0.4.8.1.255"; //Тариф 1
			public const string QI2 = "1.0.4.8.2.255"; //Тариф 2
			public const string QI3 = "1.0.4.8.3.255"; //Тариф 3
			public const string QI4 = "1.0.4.8.4.255"; //Тариф 4
			public const string QI5 = "1.0.4.8.5.255"; //Тариф 5
			public const string QI6 = "1.0.4.8.6.255"; //Тариф 6
			public const string QI7 = "1.0.4.8.7.255"; //Тариф 7
			public const string QI8 = "1.0.4.8.8.255"; //Тариф 8

			public const string QIa = "1.0.24.8.0.255"; //Реактивная энергия в режиме экспорт фазы А
			public const string QIb = "1.0.44.8.0.255"; //Реактивная энергия в режиме экспорт фазы В
			public const string QIc = "1.0.64.8.0.255"; //Реактивная энергия в режиме экспорт фазы С

			#endregion


			#region Температура в приборе. Unit оС (C)

			/// <summary>
			/// This uses A=0 instead of 1 like the codes above, yet it is read through
			/// RegisterClass attributes.
			/// </summary>
			public const string T = "0.0.96.9.0.255"; //внутренняя температура счетчика

			#endregion
		}
	}
}
