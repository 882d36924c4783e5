/*
 * Enums for JetBrains annotation conditions and implicit-use kinds. The Default members combine
 * flags; for example, ImplicitUseKindFlags.Default is 1|2|4, which is 7.
 */
using System;


namespace JetBrains.Annotations
{
  public enum AssertionConditionType
  {
    IS_TRUE,
    IS_FALSE,
    IS_NULL,
    IS_NOT_NULL
  }

  [Flags]
  public enum ImplicitUseKindFlags
  {
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8
  }

  [Flags]
  public enum ImplicitUseTargetFlags
  {
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithMembers = Itself | Members
  }
}
