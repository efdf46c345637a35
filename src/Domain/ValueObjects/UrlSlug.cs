using System.Text;
using System.Text.RegularExpressions;
using AutoMapper;
using SeldeLia.DevKit.Application.Exceptions;
using SeldeLia.DevKit.Blogging.Resources;
using SeldeLia.DevKit.Domain.ValueObjects;

namespace SeldeLia.DevKit.Blogging.Domain.ValueObjects;

/// <summary>
/// Value object holding a slug derived from a title; the stored Value is always the generated form,
/// never the raw input.
/// </summary>
public sealed record UrlSlug : BaseValueObject
{
    protected override Type EqualityContract => typeof(UrlSlug);

    // Constructor
    private UrlSlug(string value)
    {
        // Generation runs before the checks, so a title made only of punctuation or marks yields
        // an empty slug and fails the empty check.
        Value = GenerateSlug(value);
        // Either exception here means no UrlSlug instance ever holds an empty or badly formed
        // value.
        CheckPolicies();
    }

    // Value
    public string Value { get; private set; }
    
    // Methods Create
    public static UrlSlug Create(string value) => new(value);
    
    // Check policies
    protected override void CheckPolicies()
    {
        // GenerateSlug trims hyphens, so a title such as "  --  " reduces to an empty string and
        // is rejected here.
        if (String.IsNullOrWhiteSpace(Value))
        {
            throw UrlSlugExceptions.UrlSlugCannotBeEmpty();
        }
        
        // Apply the validation logic for the generated UrlSlug
        if (!IsValidUrlSlug(Value))
        {
            throw UrlSlugExceptions.InvalidUrlSlug();
        }
    }
    
    // Verify format url slug
    private static bool IsValidUrlSlug(string urlSlug)
    {
        if (String.IsNullOrWhiteSpace(urlSlug))
        {
            return false;
        }

        // Check if the UrlSlug matches the desired pattern
        if (!Regex.IsMatch(urlSlug, @"^[\p{L}\p{Nd}-]+$"))
        {
            return false;
        }

        // Prevent adjacent hyphens
        if (urlSlug.Contains("--"))
        {
            return false;
        }

        // Prevent starting or ending with a hyphen
        if (urlSlug.StartsWith("-") || urlSlug.EndsWith("-"))
        {
            return false;
        }

        // All checks passed, the URL slug is valid
        return true;
    }
    
    // Generate slug
    private static string GenerateSlug(string title)
    {
        // Step 1: Normalize string (convert accented characters to unaccented)
        var normalizedString = title.Normalize(NormalizationForm.FormD);

        var sb = new StringBuilder();

        // Step 2: Keep letters and digits in lowercase, turn whitespace, hyphens and underscores into delimiters
        //          and drop every other character (including non-spacing marks)
        foreach (var c in normalizedString)
        {
            // After FormD normalization an accented letter such as "é" splits into "e" plus a
            // non-spacing mark; only the "e" is kept, giving "e".
            switch (char.GetUnicodeCategory(c))
            {
                case System.Globalization.UnicodeCategory.LowercaseLetter:
                case System.Globalization.UnicodeCategory.UppercaseLetter:
                case System.Globalization.UnicodeCategory.TitlecaseLetter:
                case System.Globalization.UnicodeCategory.ModifierLetter:
                case System.Globalization.UnicodeCategory.OtherLetter:
                case System.Globalization.UnicodeCategory.DecimalDigitNumber:
                    sb.Append(char.ToLowerInvariant(c));
                    break;
                
                default:
                    if (char.IsWhiteSpace(c) || c == '-' || c == '_')
                    {
                        // Whitespace, hyphens and underscores all become one delimiter, so
                        // "My_Post Title" gives "my-post-title" once runs are merged.
                        sb.Append('-');
                    }
                    break;
            }
        }

        // Step 3: Merge adjacent hyphen chars and trim hyphens at both ends
        return Regex.Replace(sb.ToString(), @"-{2,}", "-").Trim('-');
    }
    
    // Override methods of class object
    public override string ToString()
    {
        // Use StringBuilder for efficient string concatenation
        var sb = new StringBuilder();

        sb.Append("UrlSlug");
        sb.Append(" { ");

        if (PrintMembers(sb))
            sb.Append(' ');

        sb.Append('}');

        return sb.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }
        
        builder.Append("Value = ");
        builder.Append(Value);
        return true;
    }

    public override int GetHashCode()
    {
        // Odd multiplier combining the base hash with the Value hash, so slugs with equal values
        // hash the same.
        const int hashMultiplier = -1521134295;

        return base.GetHashCode() * hashMultiplier + EqualityComparer<string>.Default.GetHashCode(Value);
    }

    public bool Equals(UrlSlug? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // A null other falls through to base.Equals, which is expected to return false before
        // other.Value is read.
        return base.Equals(other) && EqualityComparer<string>.Default.Equals(Value, other.Value);
    }

    /// <summary>
    /// Copy constructor used by record "with" expressions; it copies the already generated Value
    /// without regenerating or rechecking it.
    /// </summary>
    private UrlSlug(UrlSlug original) : base(original)
    {
        Value = original.Value;
    }
}
