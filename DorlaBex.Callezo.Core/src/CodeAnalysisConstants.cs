namespace DorlaBex.Callezo.Core
{
	/// <summary>
	/// Exposes constants used for code analysis.
	/// </summary>
	public static class CodeAnalysisConstants
	{
		#region Microsoft.Design

		/// <summary>
		/// The code analysis category Microsoft.Design
		/// </summary>
		public const string CategoryMicrosoftDesign = "Microsoft.Design";

		#endregion Microsoft.Design

		#region Microsoft.Naming

		/// <summary>
		/// The code analysis category Microsoft.Naming
		/// </summary>
		public const string CategoryMicrosoftNaming = "Microsoft.Naming";

		#endregion Microsoft.Naming

		#region Microsoft.Usage

		/// <summary>
		/// The code analysis category Microsoft.Usage
		/// </summary>
		public const string CategoryMicrosoftUsage = "Microsoft.Usage";

		#endregion Microsoft.Usage

		#region Microsoft.Performance

		/// <summary>
		/// The code analysis category Microsoft.Performance
		/// </summary>
		public const string CategoryMicrosoftPerformance = "Microsoft.Performance";

		#endregion Microsoft.Performance

		#region Microsoft.Globalization

		/// <summary>
		/// The code analysis category Microsoft.Globalization
		/// </summary>
		public const string CategoryMicrosoftGlobalization = "Microsoft.Globalization";

		#endregion Microsoft.Globalization

		#region Microsoft.Mobility

		/// <summary>
		/// The code analysis category Microsoft.Mobility
		/// </summary>
		public const string CategoryMicrosoftMobility = "Microsoft.Mobility";

		#endregion Microsoft.Mobility

		#region CA1002

		/// <summary>
		/// The CA1002 Do not expose generic lists identifier for the documentation.
		/// </summary>
		public const string CA1002 = "CA1002:DoNotExposeGenericLists";

		/// <summary>
		/// The CA1002 Do not expose generic lists justification used when the design requires 
		/// a public generic list is to be exposed, because it is designed for performance over 
		/// inheritance.
		/// </summary>
		public const string CA1002DesignedForPerformanceAndNotInheritanceJustification = "The design requires performance and is not meant to be a reusable library";

		#endregion CA1002

		#region CA1004

		/// <summary>
		/// The CA1004 Generic methods should provide type parameter identifier for the documentation.
		/// </summary>
		public const string CA1004 = "CA1004:GenericMethodsShouldProvideTypeParameter";

		/// <summary>
		/// The CA1004 Generic methods should provide type parameter justification used when the  
		/// design requires a generic method signature to match an underlying method signature.
		/// </summary>
		public const string CA1004MatchesUnderlyingUnityContainerMethodsSignatureJustification = "Matches the underlying Unity container methods signature";

		#endregion CA1004

		#region CA1005

		/// <summary>
		/// The CA1005 Avoid excessive parameters on generic types identifier for the documentation.
		/// </summary>
		public const string CA1005 = "CA1005:AvoidExcessiveParametersOnGenericTypes";

		/// <summary>
		/// The CA1005 Avoid excessive parameters on generic types justification used when the 
		/// design requires more than 2 generic class arguments
		/// </summary>
		public const string CA1005DesignRequireMoreJustification = "The design require more than 2 generic arguments. Arguments have descriptive enough names";

		#endregion CA1005

		#region CA1006

		/// <summary>
		/// The CA1006 Do not nest generic types in member signature identifier for the documentation.
		/// </summary>
		public const string CA1006 = "CA1006:DoNotNestGenericTypesInMemberSignatures";

		/// <summary>
		/// The CA1006 Do not nest generic types in member signature justification used when the  
		/// used when the design requires a nested generic type in a member signature.
		/// </summary>
		public const string CA1006ReturnTypeOnlyJustification = "Only used as a return type, eliminating the need for so called complicated initialization.";

		/// <summary>
		/// The CA1006 Do not nest generic types in member signature justification used when the  
		/// used when the design requires a generic of a generic type, whereas CA1006 complains
		/// about any method or constructor argument with a type argument deeper than a new()
		/// constraint.
		/// </summary>
		public const string CA1006DesignRequiresJustification = "The design requires a generic of a generic type";

		#endregion CA1006

		#region CA1011

		/// <summary>
		/// The CA1011 Consider passing base types as parameters identifier for the documentation.
		/// </summary>
		public const string CA1011 = "CA1011:ConsiderPassingBaseTypesAsParameters";

		/// <summary>
		/// The CA1011 Consider passing base types as parameters justification used when the  
		/// used when the design requires a more spesific type be used, which is still unknown
		/// at that stage.
		/// </summary>
		public const string CA1011DesignRequiresJustification = "The design requires that a more spesific type be used";

		#endregion CA1011

		#region CA1020

		/// <summary>
		/// The CA1020 Avoid namespaces with few types identifier for the documentation.
		/// </summary>
		public const string CA1020 = "CA1020:AvoidNamespacesWithFewTypes";

		/// <summary>
		/// The CA1020 Avoid namespaces with few types identifier justification used when the  
		/// namespace contains 6 types, which I am not sure the future containes any more.
		/// </summary>
		public const string CA1020FurtherDesignPlannedJustification = "There are futher types planned for this namespace.";

		/// <summary>
		/// The CA1020 Avoid namespaces with few types identifier justification used when the  
		/// namespace is generated.
		/// </summary>
		public const string CA1020GeneratedNamespaceJustification = "The namespace is generated automatically";

		/// <summary>
		/// The CA1020 Avoid namespaces with few types identifier justification used when the  
		/// types contained is for mimicing .NET4 types, and I intend to use the same namespace.
		/// </summary>
		public const string CA1020MimicNet4TypesJustification = "We are mimicing .NET4 types and using the same namespace";

		#endregion CA1020

		#region CA1021

		/// <summary>
		/// The CA1021 Avoid out parameters identifier for the documentation.
		/// </summary>
		public const string CA1021 = "CA1021:AvoidOutParameters";

		/// <summary>
		/// The CA1021 Avoid out parameters justification used when the  
		/// usage of out parameter is intuitive to the reader, and therefore
		/// does not require avoidance.
		/// </summary>
		public const string CA1021OutParameterIsIntuitiveJustification = "For this instance the out parameter is intuitive to understand.";

		#endregion CA1021

		#region CA1024

		/// <summary>
		/// The CA1024 Use properties where appropriate identifier for the documentation.
		/// </summary>
		public const string CA1024 = "CA1024:UsePropertiesWhereAppropriate";

		/// <summary>
		/// The CA1024 Use properties where appropriate justification used when the design 
		/// specifies a Get keyword thus indicating a Get REST call.
		/// </summary>
		public const string CA1024UsePropertiesWhereAppropriateJustification = "Get keyword is used to indicate Get REST call";

		/// <summary>
		/// The CA1024 Use properties where appropriate justification used when the  
		/// design requires a specific order of execution.
		/// </summary>
		public const string CA1024OrderOfExecutionIsImportantJustification = "The order in which the value is set and accessed is important";

		#endregion CA1024

		#region CA1031

		/// <summary>
		/// The CA1031 Do not catch general exceptions identifier for the documentation.
		/// </summary>
		public const string CA1031 = "CA1031:DoNotCatchGeneralExceptionTypes";

		/// <summary>
		/// The CA1031 Do not catch general exceptions justification used when the  
		/// design requires the exception be logged and therefore not rethrown.
		/// </summary>
		public const string CA1031LoggingExceptionJustification = "All exceptions at this stage should be logged and not rethrown.";

		/// <summary>
		/// The CA1031 Do not catch general exceptions justification used when the  
		/// exception happens during installation and should be shown to the user
		/// and therefore not rethrown.
		/// </summary>
		public const string CA1031DisplayedToUserDuringInstallationJustification = "The exception happens during installation and should be shown to the user and not rethrown.";

		/// <summary>
		/// The CA1031 Do not catch general exceptions justification used when the  
		/// exception happens during application initialization and should be shown to 
		/// the user and therefore not rethrown.
		/// </summary>
		public const string CA1031DisplayedToUserDuringApplicationInitializationJustification = "The exception happens during application initialization and should be shown to the user and not rethrown.";

		#endregion CA1031

		#region CA1033

		/// <summary>
		/// The CA1033 Interface methods should be callable by child types identifier for the documentation.
		/// </summary>
		public const string CA1033 = "CA1033:InterfaceMethodsShouldBeCallableByChildTypes";

		/// <summary>
		/// The CA1033 Interface methods should be callable by child types identifier justification used when the  
		/// there is an alternative method with a different name to consider for member hiding
		/// that child types can access.
		/// </summary>
		public const string CA1033AlternativeMethodWithDifferentNameJustification = "An alternative method with a different name does exist for the child classes to use.";

		/// <summary>
		/// The CA1033 Interface methods should be callable by child types identifier justification used when the  
		/// the Wpf window cannot be declared sealed due to the autogenerated code, but is not inteded to be inherited.
		/// </summary>
		public const string CA1033WpfDesignerClassesCannotBeSealedNotIntendedToBeInheritedJustification = "The Wpf window cannot be marked sealed due to the autogenerated code, but is not intended to be inherited";

		#endregion CA1033

		#region CA1040

		/// <summary>
		/// The CA1040 Avoid empty interfaces identifier for the documentation.
		/// </summary>
		public const string CA1040 = "CA1040:AvoidEmptyInterfaces";

		/// <summary>
		/// The CA1040 Avoid empty interfaces identifier justification used when the  
		/// used when the design requires the use of an empty interface for 
		/// the Unity container to select the right implementing class.
		/// </summary>
		public const string CA1040UsedForUnitTestingWithUnityContainerJustification = "Used to facillitate Unit Testing with the Unity Dependency Injection container";

		#endregion CA1040

		#region CA1054

		/// <summary>
		/// The CA1054 Uri parameters should not be strings justification identifier for the documentation.
		/// </summary>
		public const string CA1054 = "CA1054:UriParametersShouldNotBeStrings";

		/// <summary>
		/// The CA1054 Uri parameters should not be strings justification justification used when the  
		/// the underlying system be utilized is using strings for URI, namely System.Net.WebRequest.Create
		/// which takes a string as its URI parameter.
		/// </summary>
		public const string CA1054WebRequestTakesItsURIAsAStringParameter = "WebRequest.Create takes its URI as a string parameter";

		#endregion CA1054

		#region CA1056

		/// <summary>
		/// The CA1056 Uri properties should not be strings justification identifier for the documentation.
		/// </summary>
		public const string CA1056 = "CA1056:UriPropertiesShouldNotBeStrings";

		/// <summary>
		/// The CA1056 Uri properties should not be strings justification justification used when the  
		/// the underlying system be utilized is using strings for URI, namely System.Net.WebRequest.Create
		/// which takes a string as its URI parameter.
		/// </summary>
		public const string CA1056WebRequestTakesItsURIAsAStringParameter = "WebRequest.Create takes its URI as a string parameter";

		#endregion CA1056

		#region CA1309

		/// <summary>
		/// The CA1309 Use ordinal string comparison identifier for the documentation.
		/// </summary>
		public const string CA1309 = "CA1309:UseOrdinalStringComparison";

		/// <summary>
		/// The CA1309 Use ordinal string comparison justification used when the design intends
		/// the string comparison to be linguistic in its nature.
		/// </summary>
		public const string CA1309UsedAsLinguistComparisonJustification = "Used as linguist comparison";

		#endregion CA1309

		#region CA1601

		/// <summary>
		/// The CA1601 Do not use timers that prevent power state changes identifier for the documentation.
		/// </summary>
		public const string CA1601 = "CA1601:DoNotUseTimersThatPreventPowerStateChanges";

		/// <summary>
		/// The CA1601 Do not use timers that prevent power state changes justification used when the  
		/// used when the timer is only active during work being performed, and therefore wouldn't 
		/// prevent a power state change.
		/// </summary>
		public const string CA1601TimersOnlyUsedWhileWorkIsBeingDoneJustification = "Timers are only being used while work is actively being done";

		#endregion CA1601

		#region CA1702

		/// <summary>
		/// The CA1702 Compound Words should be cased correctly identifier.
		/// </summary>
		public const string CA1702 = "CA1702:CompoundWordsShouldBeCasedCorrectly";

		/// <summary>
		/// The CA1702 Compound Words should be cased correctly justification used to justify ignoring
		/// CA1702 made for Microphone due to not true Compound Words.
		/// </summary>
		public const string CA1702NotCompoundWordJustification = "The words are not meant as a compound word";

		#endregion CA1702

		#region CA1710

		/// <summary>
		/// The CA1710 Identifiers should have correct suffix identifier justification used when the  
		/// we are mimicing .NET4 types and therefore intend to use the same suffix.
		/// </summary>
		public const string CA1710MimicNet4TypesJustification = "We are mimicing .NET4 types";

		#endregion CA1710

		#region CA1800

		/// <summary>
		/// The CA1800 Do not cast unnecessarily identifier for the documentation.
		/// </summary>
		public const string CA1800 = "CA1800:DoNotCastUnnecessarily";

		/// <summary>
		/// The CA1800 Do not cast unnecessarily identifier justification used when the  
		/// design is utilizing a code generator that generates the soruce.
		/// </summary>
		public const string CA1800GeneratedCodeJustification = "The code is generated";

		/// <summary>
		/// The CA1800 Do not cast unnecessarily identifier justification used when the performance of 
		/// the code is not a concern and thereby the repeated access for performing the casting negatively 
		/// impacts code readability.
		/// </summary>
		public const string CA1800PerformanceNotAConcern = "The performance of the code is not a concern here and would reduce code readabillity";

		#endregion CA1800

		#region CA1801

		/// <summary>
		/// The CA1801 Review unused parameters identifier for the documentation.
		/// </summary>
		public const string CA1801 = "CA1801:ReviewUnusedParameters";

		/// <summary>
		/// The CA1801 Review unused parameters identifier justification used when the  
		/// there is no way around having a unused optional parameter this for extension methods.
		/// </summary>
		public const string CA1801RequiredForExtensionClassJustification = "No way around the 'this' parameter for extension classes";

		#endregion CA1801

		#region CA1806

		/// <summary>
		/// The CA1806 Do not ignore method results identifier for the documentation.
		/// </summary>
		public const string CA1806 = "CA1806:DoNotIgnoreMethodResults";

		/// <summary>
		/// The CA1803 Do not ignore method results identifier justification used when the  
		/// when the design does not require the return from the method.
		/// </summary>
		public const string CA1806MethodCallFullySatisfiesUse = "Calling the method without using the result fully satisfies the use case";

		#endregion CA1806

		#region CA1810

		/// <summary>
		/// The CA1810 Initialize reference type static fields inline identifier for the documentation.
		/// </summary>
		public const string CA1810 = "CA1810:InitializeReferenceTypeStaticFieldsInline";

		/// <summary>
		/// The CA1810 Initialize reference type static fields inline identifier justification used when the  
		/// design requires a recommended Microsoft pattern to be followed.
		/// </summary>
		public const string CA1810MicrosoftWpfUserControlPatternJustification = "Setting DefaultStyleKeyProperty.OverrideMetadata in the Static Constructor is part of the prescribed Micrsoft pattern for creating a User Control";

		#endregion CA1810

		#region CA1811

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier for the documentation.
		/// </summary>
		public const string CA1811 = "CA1811:AvoidUncalledPrivateCode";

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier justification used when the  
		/// the constructor of a child type is used as a new() generic class, which wouldn't be picked up
		/// by the compiler.
		/// </summary>
		public const string CA1811ChildTypeUseAsGenericNewJustification = "Constructor of child type used as new() generic class";

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier justification used when the  
		/// the member is used through reflection and thereby wouldn't be picked up by the compiler.
		/// </summary>
		public const string CA1811ConsumedWithReflectionJustification = "The member is consumed by reflection";

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier justification used when the  
		/// the member is used by the xaml and thereby wouldn't be picked up by the compiler.
		/// </summary>
		public const string CA1811CalledFromXamlJustification = "Justification for CA1811 when member is called from xaml and not picked up by the Compiler";

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier justification used when the  
		/// the member is used in a linq query and thereby wouldn't be picked by the compiler.
		/// </summary>
		public const string CA1811UsedInLinqQueryJustification = "The member is used in a Linq query";

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier justification used when the
		/// the member is only relevant in a design time object usage.
		/// </summary>
		public const string CA1811DesignTimeObjectConsistencyJustification = "The member is not needed when consumed as a design time object but is kept for consistency";

		/// <summary>
		/// The CA1811 Avoid uncalled private code identifier justification used when the  
		/// the member is used in a pragma else clause and thereby wouldn't be picked up by 
		/// the compiler.
		/// </summary>
		public const string CA1811UsedInPragmaElseClauseJustification = "The member is used in a pragma else clause.";

		#endregion CA1811

		#region CA1812

		/// <summary>
		/// The CA1812 Avoid uninstantiated internal classes identifier for the documentation.
		/// </summary>
		public const string CA1812 = "CA1812:AvoidUninstantiatedInternalClasses";

		/// <summary>
		/// The CA1812 Avoid uninstantiated internal classes identifier justification used when the  
		/// the type is used as a generic type with a new() constraint, which the compiler wouldn't determine.
		/// </summary>
		public const string CA1812UsedInGenericWithNewRequirementJustification = "The type is instantiated by a generic class with the new() constraint";

		/// <summary>
		/// The CA1812 Avoid uninstantiated internal classes identifier justification used when the  
		/// the type is used in a linq query and thereby the compiler wouldn't determine its use.
		/// </summary>
		public const string CA1812UsedInLinqQueryJustification = "The type is instantiated in a Linq query";

		/// <summary>
		/// The CA1812 Avoid uninstantiated internal classes identifier justification used when the  
		/// the member is used in a pragma else clause.
		/// </summary>
		public const string CA1812UsedInPragmaElseClauseJustification = "The type is used in a pragma else clause.";

		#endregion CA1812

		#region CA1822

		/// <summary>
		/// The CA1822 Mark members as static identifier for the documentation.
		/// </summary>
		public const string CA1822 = "CA1822:MarkMembersAsStatic";

		/// <summary>
		/// The CA1822 Mark members as static identifier justification used when the  
		/// design state that the method is consumed as an instance method 
		/// which is better for future expansion.
		/// </summary>
		public const string CA1822ConsumedAsInstanceMethodJustification = "The method is consumed as an instance method which is better for future expansion.";

		#endregion CA1822

		#region CA2201

		/// <summary>
		/// The CA2201 Do not raise reserved exception types identifier for the documentation.
		/// </summary>
		public const string CA2201 = "CA2201:DoNotRaiseReservedExceptionTypes";

		/// <summary>
		/// The CA2201 Do not raise reserved exception types identifier justification used when the 
		/// design requires the reserved exception type to be used for design mode test data.
		/// </summary>
		public const string CA2201UsedAsDesignModeTestDataJustification = "The exception is used for design-mode test data.";

		#endregion CA2201

		#region CA2210

		/// <summary>
		/// The CA2210 Assemblies should have valid strong names identifier for the documentation.
		/// </summary>
		public const string CA2210 = "CA2210:AssembliesShouldHaveValidStrongNames";

		/// <summary>
		/// The CA2210 Assemblies should have valid strong names identifier justification identifier
		/// for the documentation.
		/// </summary>
		public const string CA2210NotSigningNowJustification = "We are not currently signing assemblies. Much trouble, little gain at this stage";

		#endregion CA2210

		#region CA2227

		/// <summary>
		/// The CA2227 Collection properties should be read-only identifier for the documentation.
		/// </summary>
		public const string CA2227 = "CA2227:CollectionPropertiesShouldBeReadOnly";

		/// <summary>
		/// The CA2227 Collection properties should be read-only identifier justification identifier
		/// for the documentation.
		/// </summary>
		public const string CA2227CollectionSetThroughDataBindingJustification = "The collection is set through data binding in a WPF application.";

		#endregion CA2227

		#region CA2214

		/// <summary>
		/// The CA2214 Do not call overridable methods in constructors identifier for the documentation.
		/// </summary>
		public const string CA2214 = "CA2214:DoNotCallOverridableMethodsInConstructors";

		/// <summary>
		/// The CA2214 Do not call overridable methods in constructors identifier justification identifier for the documentation.
		/// </summary>
		public const string CA2214DoNotCallOverridableMethodsInConstructorsJustification = "Name hides the base implementation of Name. The reason for this is so that we can add a setter to the Name property";

		#endregion CA2214
	}
}
