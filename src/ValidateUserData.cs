using System.Text.RegularExpressions;

/// <summary>
/// Checks of the sign-up form.
/// </summary>
public static class ValidateUserData {

    public static bool Email(string email) {
        return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    public static bool Senha(string senha) {
        return senha != null && senha.Length >= 6;
    }
}
