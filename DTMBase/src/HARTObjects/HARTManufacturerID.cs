/*
 * Maps manufacturer numbers, held as 16-bit signed values, to enum members, and gives each member
 * a display text in a System.ComponentModel Description attribute. Numbering starts at an explicit
 * 1 and then runs implicitly, each member one above the one before it, until the explicit values
 * 249 and 24576 restart the count. The readable label is the Description text, not the member
 * name, and it is read by reflection from the member's field. Several texts repeat on different
 * numbers. Number-to-text is therefore unambiguous, but text-to-number lookups are not one-to-one.
 */
using System;
using System.ComponentModel;

namespace DTMBase.HARTObjects

{
	/// <summary>
	/// Known manufacturer IDs.
	/// Many devices are only available from a limited number of vendors.
	/// </summary>
	public enum HartManufacturerID : short
	{
		/// <summary>
		/// Pins the first value at 1. No member has 0, so default(HartManufacturerID) or a zeroed
		/// field holds a value with no name, and Enum.IsDefined returns false for it.
		/// </summary>
		[Description("Acromag")]
		Acromag = 1,
		[Description("Allen Bradley")]
		AllenBradley,
		[Description("Ametek")]
		Ametek,
		[Description("Analog Devices")]
		AnalogDevices,
		/// <summary>
		/// ABB is 5, and the same text recurs on ABB1 (18), ABB2 (22) and ABB3 (26). A reverse
		/// lookup by description must therefore choose among four numbers.
		/// </summary>
		[Description("ABB")]
		ABB,
		[Description("Beckman")]
		Beckman,
		[Description("Bell Microsensor")]
		BellMicrosensor,
		[Description("Bourns")]
		Bourns,
		[Description("Bristol Babcock")]
		BristolBabcock,
		[Description("Brooks Instrument")]
		BrooksInstrument,
		[Description("Chessell")]
		Chessell,
		[Description("Combustion Engineering")]
		CombustionEngineering,
		[Description("Daniel Industries")]
		DanielIndustries,
		/// <summary>
		/// Members from here on are written on one line with their attribute. The layout changes
		/// nothing: the value is still the previous one plus one, so Delta is 14.
		/// </summary>
		[Description("Delta")] Delta,
		[Description("Dieterich Standard")]
		DieterichStandard,
		[Description("Dohrmann")] Dohrmann,
		[Description("Endress & Hauser")]
		EndressHauser,
		/// <summary>
		/// ABB1 is 18 only because seventeen members precede it counting from 1. Inserting or
		/// removing any member above it shifts this and every later implicit value, which changes
		/// stored or transmitted numbers.
		/// </summary>
		[Description("ABB")] ABB1,
		[Description("Fisher Controls")]
		FisherControls,
		[Description("Foxboro")] Foxboro,
		[Description("Fuji")] Fuji,
		[Description("ABB")] ABB2,
		[Description("Honeywell")] Honeywell,
		[Description("ITT Barton")] ITTBarton,
		/// <summary>
		/// ThermoMeasureTech (25) and ThermoMeasureTech1 (144) share a description. The numeric
		/// suffix only keeps the identifiers distinct, as C# requires.
		/// </summary>
		[Description("Thermo MeasureTech")]
		ThermoMeasureTech,
		[Description("ABB")] ABB3,
		[Description("Leeds & Northrup")]
		LeedsNorthrup,
		[Description("Leslie")] Leslie,
		[Description("M-System Co.")]
		MSystemCo,
		[Description("Measurex")]
		Measurex,
		[Description("Micro Motion")]
		MicroMotion,
		[Description("Moore Industries")]
		MooreIndustries,
		[Description("PRIME Measurement Products")]
		PRIMEMeasurementProducts,
		[Description("Ohkura Electric")]
		OhkuraElectric,
		[Description("Paine")] Paine,
		[Description("Rochester Instrument Systems")]
		RochesterInstrumentSystems,
		[Description("Ronan")] Ronan,
		[Description("Rosemount")]
		Rosemount,
		[Description("Peek Measurement")]
		PeekMeasurement,
		[Description("Actaris Neptune")]
		ActarisNeptune,
		[Description("Sensall")] Sensall,
		[Description("Siemens")] Siemens,
		[Description("Weed")] Weed,
		[Description("Toshiba")] Toshiba,
		[Description("Transmation")]
		Transmation,
		[Description("Rosemount Analytic")]
		RosemountAnalytic,
		/// <summary>
		/// MetsoAutomation is 47 and MetsoAutomation1 is 87, with identical descriptions. Code that
		/// shows only the text cannot tell them apart; only the number can.
		/// </summary>
		[Description("Metso Automation")]
		MetsoAutomation,
		[Description("Flowserve")] Flowserve,
		[Description("Varec")] Varec,
		[Description("Viatran")] Viatran,
		[Description("Delta/Weed")] DeltaWeed,
		[Description("Westinghouse")]
		Westinghouse,
		[Description("Xomox")] Xomox,
		[Description("Yamatake")] Yamatake,
		[Description("Yokogawa")] Yokogawa,
		[Description("Nuovo Pignone")]
		NuovoPignone,
		[Description("Promac")] Promac,
		[Description("Exac Corporation")]
		ExacCorporation,
		[Description("Mobrey")] Mobrey,
		[Description("Arcom Control System")]
		ArcomControlSystem,
		[Description("Princo")] Princo,
		[Description("Smar")] Smar,
		[Description("Foxboro Eckardt")]
		FoxboroEckardt,
		[Description("Measurement Technology")]
		MeasurementTechnology,
		[Description("Applied System Technologies")]
		AppliedSystemTechnologies,
		[Description("Samson")] Samson,
		[Description("Sparling Instruments")]
		SparlingInstruments,
		[Description("Fireye")] Fireye,
		[Description("Krohne")] Krohne,
		[Description("Betz")] Betz,
		[Description("Druck")] Druck,
		[Description("SOR")] SOR,
		[Description("Elcon Instruments")]
		ElconInstruments,
		[Description("EMCO")] EMCO,
		[Description("Termiflex Corporation")]
		TermiflexCorporation,
		[Description("VAF Instruments")]
		VAFInstruments,
		[Description("Westlock Controls")]
		WestlockControls,
		[Description("Drexelbrook")]
		Drexelbrook,
		[Description("Saab Tank Control")]
		SaabTankControl,	
		[Description("K-TEK")] KTEK,
		[Description("SENSIDYNE, INC")]
		SENSIDYNEINC,
		[Description("Draeger")] Draeger,
		[Description("Raytek")] Raytek,
		/// <summary>
		/// SiemensMilltronicsPI is 84. Its repeat, SiemensMilltronicsPI1, comes four members later
		/// at 88, after BTG, Magnetrol and MetsoAutomation1.
		/// </summary>
		[Description("Siemens Milltronics PI")]
		SiemensMilltronicsPI,
		[Description("BTG")] BTG,
		[Description("Magnetrol")] Magnetrol,
		[Description("Metso Automation")]
		MetsoAutomation1,
		[Description("Siemens Milltronics PI")]
		SiemensMilltronicsPI1,
		[Description("HELIOS")] HELIOS,
		[Description("Anderson Instrument Company")]
		AndersonInstrumentCompany,
		[Description("INOR")] INOR,
		[Description("ROBERTSHAW")]
		ROBERTSHAW,
		[Description("PEPPERL+FUCHS")]
		PEPPERLFUCHS,
		[Description("ACCUTECH")] ACCUTECH,
		[Description("Flow Measurement")]
		FlowMeasurement,
		[Description("Bourdon-Haenni")]
		BourdonHaenni,
		[Description("Knick")] Knick,
		[Description("VEGA")] VEGA,
		[Description("MTS Systems Corp.")]
		MTSSystemsCorp,
		[Description("Oval")] Oval,
		[Description("Masoneilan-Dresser")]
		MasoneilanDresser,
		[Description("BESTA")] BESTA,
		[Description("Ohmart")] Ohmart,
		[Description("Harold Beck and Sons")]
		HaroldBeckandSons,
		/// <summary>
		/// The member name keeps the lowercase spelling of its text. Enum.Parse by name is
		/// case-sensitive unless the ignoreCase overload is used.
		/// </summary>
		[Description("rittmeyer instrumentation")]
		rittmeyerinstrumentation,
		[Description("Rossel Messtechnik")]
		RosselMesstechnik,
		[Description("WIKA")] WIKA,
		[Description("Bopp & Reuther Messtechnik")]
		BoppReutherMesstechnik,
		[Description("PR Electronics")]
		PRElectronics,
		[Description("Jordan Controls")]
		JordanControls,
		[Description("Valcom s.r.l.")]
		Valcomsrl,
		[Description("US ELECTRIC MOTORS")]
		USELECTRICMOTORS,
		[Description("Apparatebau Hundsbach")]
		ApparatebauHundsbach,
		[Description("Dynisco")] Dynisco,
		[Description("Spriano")] Spriano,
		[Description("Direct Measurement")]
		DirectMeasurement,
		[Description("Klay Instruments")]
		KlayInstruments,
		[Description("CiDRA CORP.")]
		CiDRACORP,
		[Description("MMG AM DTR")]
		MMGAMDTR,
		[Description("Buerkert Fluid Control Systems")]
		BuerkertFluidControlSystems,
		[Description("AALIANT Process Mgt")]
		AALIANTProcessMgt,
		[Description("PONDUS INSTRUMENTS")]
		PONDUSINSTRUMENTS,
		[Description("ZAP S.A. Ostrow Wielkopolski")]
		ZAPSAOstrowWielkopolski,
		[Description("GLI")] GLI,
		[Description("Fisher-Rosemount Performance")]
		FisherRosemountPerformance,
		[Description("Paper Machine Components")]
		PaperMachineComponents,
		[Description("LABOM")] LABOM,
		/// <summary>
		/// Danfoss is 128, already past the sbyte range but well within short. Values from 24576 on
		/// cannot fit in a byte, so the underlying type must stay at least 16 bits wide.
		/// </summary>
		[Description("Danfoss")] Danfoss,
		[Description("Turbo")] Turbo,
		[Description("TOKYO KEISO")]
		TOKYOKEISO,
		[Description("SMC")] SMC,
		[Description("Status Instruments")]
		StatusInstruments,
		[Description("Huakong")] Huakong,
		[Description("Duon System")]
		DuonSystem,
		[Description("Vortek Instruments, LLC")]
		VortekInstrumentsLLC,
		[Description("AG Crosby")] AGCrosby,
		[Description("Action Instruments")]
		ActionInstruments,
		[Description("Keystone Controls")]
		KeystoneControls,
		[Description("Thermo Electric Co.")]
		ThermoElectricCo,
		[Description("ISE Magtek")] ISEMagtek,
		[Description("Rueger")] Rueger,
		[Description("Mettler Toledo")]
		MettlerToledo,
		[Description("Det-Tronics")] DetTronics,
		[Description("Thermo MeasureTech")]
		ThermoMeasureTech1,
		[Description("DeZURIK")] DeZURIK,
		[Description("Phase Dynamics")]
		PhaseDynamics,
		[Description("WELLTECH SHANGHAI")]
		WELLTECHSHANGHAI,
		[Description("ENRAF")] ENRAF,
		/// <summary>
		/// Identifiers cannot begin with a digit, so the text 4tech ASA becomes FourtechASA (149).
		/// Converting between name and text must go through the attribute, not string manipulation.
		/// </summary>
		[Description("4tech ASA")] FourtechASA,
		[Description("Brandt Instruments")]
		BrandtInstruments,
		[Description("Nivelco")] Nivelco,
		[Description("Camille Bauer")]
		CamilleBauer,
		[Description("Metran")] Metran,
		[Description("Milton Roy Co.")]
		MiltonRoyCo,
		[Description("PMV")] PMV,
		[Description("Turck")] Turck,
		[Description("Panametrics")]
		Panametrics,
		[Description("R. Stahl")] RStahl,
		[Description("Analytical Technology Inc.")]
		AnalyticalTechnologyInc,
		[Description("FINT")] FINT,
		[Description("BERTHOLD")] BERTHOLD,
		[Description("InterCorr")] InterCorr,
		[Description("China BRICONTE Co Ltd")]
		ChinaBRICONTECoLtd,
		[Description("Electron Machine")]
		ElectronMachine,
		[Description("Sierra Instruments")]
		SierraInstruments,
		[Description("Fluid Components Intl")]
		FluidComponentsIntl,
		[Description("Solid AT")] SolidAT,
		[Description("Meriam Instrument")]
		MeriamInstrument,
		[Description("Invensys")] Invensys,
		[Description("S-Products")] SProducts,
		[Description("Tyco Valves & Controls")]
		TycoValvesControls,
		[Description("Micro Matic Instrument A/S")]
		MicroMaticInstrumentAS,
		[Description("J-Tec Associates")]
		JTecAssociates,
		[Description("TRACERCO")] TRACERCO,
		[Description("AGAR")] AGAR,
		[Description("Phoenix Contact")]
		PhoenixContact,
		/// <summary>
		/// AndeanInstruments (177) and AndeanInstruments1 (186) repeat the same text. This is
		/// another pair that only the number distinguishes.
		/// </summary>
		[Description("Andean Instruments")]
		AndeanInstruments,
		[Description("Amer. Level Instr.")]
		AmerLevelInstr,
		[Description("Hawk")] Hawk,
		[Description("YTC")] YTC,
		[Description("Pyromation Inc.")]
		PyromationInc,
		[Description("Satron Instruments")]
		SatronInstruments,
		[Description("BIFFI")] BIFFI,
		[Description("SAIC")] SAIC,
		[Description("BD Sensors")] BDSensors,
		[Description("Andean Instruments")]
		AndeanInstruments1,
		[Description("Kemotron")] Kemotron,
		[Description("APLISENS")] APLISENS,
		[Description("Badger Meter")]
		BadgerMeter,
		[Description("HIMA")] HIMA,
		/// <summary>
		/// The text GP:50 contains a colon that the identifier GP50 (191) drops, another case where
		/// the name is not the display string.
		/// </summary>
		[Description("GP:50")] GP50,
		[Description("Kongsberg Maritime")]
		KongsbergMaritime,
		[Description("ASA S.p.A.")] ASASpA,
		[Description("Hengesbach")] Hengesbach,
		[Description("Lanlian Instruments")]
		LanlianInstruments,
		[Description("Spectrum Controls")]
		SpectrumControls,
		[Description("Kajaani Process Measurements")]
		KajaaniProcessMeasurements,
		[Description("FAFNIR")] FAFNIR,
		[Description("SICK-MAIHAK")]
		SICKMAIHAK,
		[Description("JSP Nova Paka")]
		JSPNovaPaka,
		[Description("MESACON")] MESACON,
		[Description("Spirax Sarco Italy")]
		SpiraxSarcoItaly,
		[Description("L&J TECHNOLOGIES")]
		LJTECHNOLOGIES,
		[Description("Tecfluid S.A.")]
		TecfluidSA,
		[Description("Sailsors Instruments")]
		SailsorsInstruments,
		[Description("Roost")] Roost,
		[Description("KOSO")] KOSO,
		[Description("MJK")] MJK,
		[Description("GE Energy")] GEEnergy,
		[Description("BW Technologies")]
		BWTechnologies,
		[Description("HEINRICHS")] HEINRICHS,
		[Description("SIC")] SIC,
		[Description("HACH LANGE")] HACHLANGE,
		[Description("Exalon Instruments")]
		ExalonInstruments,
		[Description("FAURE HERMAN")]
		FAUREHERMAN,
		[Description("STI S.r.l.")] STISrl,
		[Description("Manometr-Kharkiv")]
		ManometrKharkiv,
		[Description("Dalian-Instruments")]
		DalianInstruments,
		[Description("Spectrex")] Spectrex,
		[Description("SIPAI Instruments")]
		SIPAIInstruments,
		[Description("Advanced Flow")]
		AdvancedFlow,
		[Description("Rexa. Koso America")]
		RexaKosoAmerica,
		[Description("General Monitors, Inc.")]
		GeneralMonitorsInc,
		/// <summary>
		/// ManufacturerExpansion is the last implicit value of the first run, 224. Numbers 225
		/// through 248 have no member; casting such a short yields an unnamed value whose ToString
		/// is just its number.
		/// </summary>
		[Description("Manufacturer Expansion")]
		ManufacturerExpansion,
		/// <summary>
		/// The explicit 249 skips that gap. No member takes its value implicitly from it, because
		/// the next member is explicit too.
		/// </summary>
		[Description("HART Communication Foundation")]
		HARTCommunicationFoundation = 249,
		/// <summary>
		/// The explicit 24576 starts a second run, leaving 250 through 24575 without members. The
		/// run rises by one per member, so SEOJININSTECH is 24577.
		/// </summary>
		[Description("ExSaf")] ExSaf = 24576,
		[Description("SEOJIN INSTECH")]
		SEOJININSTECH,
		[Description("TASI FLOW")] TASIFLOW,
		[Description("Daehan Control")]
		DaehanControl,
		[Description("APM")] APM,
		[Description("ORANGE INST. UK")]
		ORANGEINSTUK,
		[Description("BARTEC")] BARTEC,
		[Description("Detcon")] Detcon,
		[Description("MSA")] MSA,
		[Description("METROVAL")] METROVAL,
		[Description("Etalon Rus")]
		EtalonRus,
		[Description("JOGLER")] JOGLER,
		[Description("KSB")] KSB,
		[Description("Richter CT")]
		RichterCT,
		[Description("NET SAFETY")]
		NETSAFETY,
		/// <summary>
		/// SECanada is 24591, fifteen places after ExSaf. Counting positions from the run's
		/// explicit start is how any value in this run is found.
		/// </summary>
		[Description("SECanada")] SECanada,
		[Description("SUPCON")] SUPCON,
		[Description("DKK - TOA")]
		DKKTOA,
		[Description("Dwyer Instruments")]
		DwyerInstruments,
		[Description("FineTek")] FineTek,
		[Description("TopWorx Inc.")]
		TopWorxInc,
		[Description("HOFFER FLOW CNTRLS")]
		HOFFERFLOWCNTRLS,
		[Description("DUST NETWORKS")]
		DUSTNETWORKS,
		[Description("Forbes Marshall")]
		ForbesMarshall,
		[Description("All Measures, Ltd.")]
		AllMeasuresLtd,
		[Description("MACTek")] MACTek,
		[Description("CSI")] CSI,
		[Description("TC Fluid Control")]
		TCFluidControl,
		[Description("Rohrback Cosasco")]
		RohrbackCosasco,
		[Description("AirSprite")] AirSprite,
		[Description("Microcyber Inc.")]
		MicrocyberInc,
		[Description("TIG")] TIG,
		[Description("ifm prover Gmbh")]
		ifmproverGmbh,
		[Description("FLEXIM")] FLEXIM,
		[Description("TOKIMEC.INC")]
		TOKIMECINC,
		[Description("SBEM")] SBEM,
		[Description("SkoFlo Industries, Inc.")]
		SkoFloIndustriesInc,
		[Description("StoneL Corporation")]
		StoneLCorporation,
		[Description("EUREKA FLOW")]
		EUREKAFLOW,
		[Description("BEKA associates")]
		BEKAassociates,
		[Description("CAPSTAR AUTOMATION")]
		CAPSTARAUTOMATION,
		[Description("Pulsar")] Pulsar,
		[Description("Elemer")] Elemer,
		/// <summary>
		/// SoftTechGroup closes the run at 24619, well under short's limit of 32767. A member
		/// appended after it would take 24620. Adding members here, or with an explicit value,
		/// leaves all existing numbers unchanged.
		/// </summary>
		[Description("Soft Tech Group")]
		SoftTechGroup
	}

}
