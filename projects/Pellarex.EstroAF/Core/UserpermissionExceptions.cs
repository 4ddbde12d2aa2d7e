/*
 * Declares three implicitly numbered enums of failure kinds for password checks, licenses and
 * logins. Numbering starts at zero, so None is the default where present and Auth is the default
 * for LoginExceptionTypeEnum; inserting a member shifts the numbers after it.
 */
namespace Pellarex.EstroAF.Core
{
    public enum PasswordExpiredExceptionType
    {
        None,

        ChangePasswordForced,

        StrongPasswordNotValid,

        EmptyPasswordOnSecurityCheck,

        OldPasswordOrNotAccessRecently,

        StrongNewPasswordNotValid,
    }

    public enum InvalidLicenseType
    {
        None,

        NotFound,

        SignatureNotValid,
    }

    public enum LoginExceptionTypeEnum
    {
        Auth,
        DBConfig,
        DBSource,
        PDLExcedeed,
        DemoLimit,
        NumberDbExcedeed,
        SQLVersion,
        AlreadyLoggedIn,
        SDPNotEnabled,
        ConnectorModuleMissing,
        TooManyAdvancedUser,
        DBUpdating,
        LicenseVersionApp,
        AuthConfigurator,
        LogToDbSourceNotAllowed,
        TenantExpired,
        AdministrativeBlock,
        AuthNotPermitted,
        ApplicationAccessDenied,
        SQLVersionLessThen2016,
    }
}
