/*
 * Integer codes for the kinds of application, with 0 meaning undefined.
 */
namespace Ralranor.Applications
{
  public enum ApplicationType
  {
    Undefined = 0,
    ControlCenter = 1,
    EBE = 2,
    FSV = 3,
    KE = 4,
    TIM = 5,   
    KTM = 6,
    POS = 7,
    PhoneServer = 8,
    FSD = 9,
    CICO = 10
  } ;
}
