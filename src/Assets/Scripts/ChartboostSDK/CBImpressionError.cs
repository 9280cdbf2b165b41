namespace ChartboostSDK
{
	/// These are all possible errors that an impression might receive from the Chartboost SDK.
	public enum CBImpressionError
	{
		
		/// Internal error in the SDK that prevents a normal display flow of the impression.
		Internal,

		/// Not connected to the internet.
		InternetUnavailable,
		
		/// Too many connections attempted for the impression.
		TooManyConnections,
		
		/// The impression is not supported by the current orientation.
		WrongOrientation,
		
		/// The first session interstitial settings prevented an impression from displaying.
		FirstSessionInterstitialsDisabled,

		/// A network failure prevented a normal display flow of the impression.
		NetworkFailure,
		
		/// No impression is available to display.
		NoAdFound,

		/// Another impression is already visible.
		ImpressionAlreadyVisible = 8,
		
		/// An android activity is not available to host the impression.
		NoHostActivity,
		
		/// The user navigated away from the impression by tapping the close button or using the back button.
		UserCancellation,
		
		/// An impression with an invalid name was requested to display.
		InvalidLocation,
		
		/// No video is associated with the current impression.
		VideoUnAvailable,
		
		/// The video metadata does not specify a file URL for the current impression.
		VideoIdMissing,
		
		/// There was a playback error while showing a video.
		ErrorPlayingVideo,

		/// The response from the back-end contained errors that prevented it from displaying.
		InvalidResponse,
		
		/// CBMobile.js or the impression assets were unable to download.
		AssetsDownloadFailure,
		
		/// An error occurred creating the impression view.
		ErrorCreatingView,

		/// An error occured displaying the impression.
		ErrorDisplayingView,
	}
}
