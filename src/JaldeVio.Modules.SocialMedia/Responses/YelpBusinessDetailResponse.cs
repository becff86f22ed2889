namespace JaldeVio.Modules.SocialMedia.Responses
{
/// <summary>
/// Business payload of the v3 API; nothing here reads its fields, so it binds none.
/// </summary>
public class YelpBusinessDetailResponse
{
}

/// <summary>
/// One review of the v3 reviews payload; nothing here reads its fields.
/// </summary>
public class YelpExcerptReview
{
}

/// <summary>
/// The business a previous review belongs to; nothing here reads its fields.
/// </summary>
public class Business
{
}

/// <summary>
/// One opening period of an Hour entry; nothing here reads its fields.
/// </summary>
public class Open
{
}
}
