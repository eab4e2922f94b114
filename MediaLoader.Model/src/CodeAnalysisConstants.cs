namespace MediaLoader.Model
{
    /// <summary>
    /// This class defines the Code Analysis constants used for suppression/exclusion within the MediaLoader.Model project.
    /// </summary>
    public static class CodeAnalysisConstants
    {
        #region CA1004
        /// <summary>
        /// Rule CA1004
        /// </summary>
        public const string CA1004 = "CA1004:GenericMethodsShouldProvideTypeParameter";
        /// <summary>
        /// Defines the message to use for CA1004 when it's ignored by design because the design requires explict specification of a type parameter
        /// </summary>
        public const string CA1004DesignRequiresJustification = "The design requires explicit specification of the type argument";
        #endregion

        #region CA1006
        /// <summary>
        /// Rule CA1006.
        /// </summary>
        public const string CA1006 = "CA1006:DoNotNestGenericTypesInMemberSignatures";
        /// <summary>
        /// Justification for CA1006 if it was ignored by design because the design requires a generic type
        /// </summary>
        public const string CA1006DesignRequiresJustification = "The design requires a generic of a generic type";
        #endregion

        #region CA1011
        /// <summary>
        /// Rule CA1011
        /// </summary>
        public const string CA1011 = "CA1011:ConsiderPassingBaseTypesAsParameters";
        /// <summary>
        /// Justification for CA1011 when ignore by design and the design requires the more specific type always be passed
        /// </summary>
        public const string CA1011DesignRequiresJustification = "The design requires that an expression and not the more genereric LambdaExpression be used";
        #endregion

        #region CA1026
        /// <summary>
        /// Rule CA1026.
        /// </summary>
        public const string CA1026 = "CA1026:DefaultParametersShouldNotBeUsed";
        /// <summary>
        /// Justification for supressing CA1026 because the assembly is not current CLS compliant so it doesn't make sense to enforce compliance
        /// </summary>
        public const string CA1026AssemblyNotClsCompliant = "The containing assembly is not Cls compliant, so it does not make sense to enforce a Cls compliance rule";
        #endregion

        #region CA1801
        /// <summary>
        /// Rule CA1801
        /// </summary>
        public const string CA1801 = "CA1801:ReviewUnusedParameters";
        /// <summary>
        /// Justification For CA1801 when ignored by design because the paramter is required by its containg method's signature because it is adorned with an attribute
        /// </summary>
        public const string CA1801RequiredForAttributeJustification = "Parameter is required for the method signature adorned by an attribute";
        #endregion

        #region CA2210
        /// <summary>
        /// Rule CA2210
        /// </summary>
        public const string CA2210 = "CA2210:AssembliesShouldHaveValidStrongNames";
        /// <summary>
        /// Justification for ignorning CA2210 becasue we're not currently signing assemblies
        /// </summary>
        public const string CA2210NotSigningNowJustification = "We are not currently signing assemblies. Much trouble, little gain at this stage";
        #endregion

        #region Categories
        /// <summary>
        /// Design Category
        /// </summary>
        public const string CategoryMicrosoftDesign = "Microsoft.Design";
        /// <summary>
        /// Naming Category
        /// </summary>
        public const string CategoryMicrosoftNaming = "Microsoft.Naming";
        /// <summary>
        /// Usage category
        /// </summary>
        public const string CategoryMicrosoftUsage = "Microsoft.Usage";
        #endregion
    }
}
