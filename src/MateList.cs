/*
 * Paints a leaderboard of up to ten score rows plus a social login button, and sets
 * cameraScroller's scroll minimum to fit. Awake builds the ten rows by cloning the single
 * MateScore template under its own parent. Start records default positions, destroys the
 * gameCenterLoginButton object and subscribes to score table, profile picture, authentication and
 * login events. Those events, the button handlers and the UITab_Message_* methods all lead to
 * Paint, which recomputes visibility, list offset, row contents and the scroll minimum each time.
 * The login button's reward goes through FacebookPopup and FacebookLogin and grants spanners only
 * while the lifetime flag is unset.
 */
using System.Collections.Generic;
using System.Linq;
using Toolbox;
using UnityEngine;
using Text = Toolbox.Text;

public class MateList : MyMonoBehaviour {
    [SerializeField] public UI.Id location;
    [SerializeField] public CameraScroller cameraScroller;
    [SerializeField] public Button facebookLoginButton;
    [SerializeField] public SpriteMeshGlyphExt facebookLoginButtonLabel;
    [SerializeField] public SpriteMeshAtlasExt facebookRewardIcon;
    [SerializeField] public SpriteMeshGlyphExt facebookRewardLabel;
    [SerializeField] public Button gameCenterLoginButton;
    [SerializeField] public SpriteMeshGlyphExt gameCenterLoginButtonLabel;
    [SerializeField] public MateScore mateScore;
    [SerializeField] public Color nameColourRed = Color.red;
    [SerializeField] public Color nameColourBlue = Color.blue;
    [SerializeField] public Texture2D defaultTexture;
    /// <summary>
    /// Row 0 is the serialized template itself and rows 1 to 9 are its clones, so all ten share one
    /// parent, which Start stores as _scoreListRoot.
    /// </summary>
    MateScore[] _mateScores;
    Transform _scoreListRoot;
    Vector3 _scoreListRootDefaultPos;
    Button _socialGamingLoginButton;
    SpriteMeshGlyphExt _socialGamingLoginButtonLabel;
    Vector3 _socialGamingLoginButtonDefaultPos;
    Vector3 _facebookLoginButtonDefaultPos;
    /// <summary>
    /// Captured from the template before any row is recoloured; used for entries with no social id.
    /// </summary>
    Color _nameColourDefault;

    protected override void Awake() {
        base.Awake();

        // Fixed row count; score entries beyond the tenth are not shown.
        int numScores = 10;
        _nameColourDefault = mateScore.nameText.color;
        _mateScores = new MateScore[numScores];
        for (int i = 0; i < numScores; i++) {
            if (i == 0) {
                _mateScores[i] = mateScore;
            } else {
                _mateScores[i] = mateScore.Clone(mateScore.transform.parent);
            }
        }
    }

    void Start() {
        facebookLoginButtonLabel.SetText(Text.Get("log_into_facebook"));
        facebookRewardLabel.SetText("+{0}", Config.misc.facebookLoginReward);

        gameCenterLoginButtonLabel.SetText(Text.Get("log_into_gamecenter"));

        // Both social-gaming fields stay null and the button object is destroyed, so the null
        // checks below skip it and Paint takes its hidden branch.
        _socialGamingLoginButton = null;
        _socialGamingLoginButtonLabel = null;
        Destroy(gameCenterLoginButton.gameObject);

        if (_socialGamingLoginButton != null) {
            _socialGamingLoginButtonDefaultPos = _socialGamingLoginButton.transform.localPosition;
        }

        // Read before any Paint moves them; Paint restores the list root from its saved value
        // every pass, so repeated calls do not add up offsets.
        _facebookLoginButtonDefaultPos = facebookLoginButton.transform.localPosition;
        _scoreListRoot = mateScore.transform.parent;
        _scoreListRootDefaultPos = _scoreListRoot.transform.localPosition;

        ScoreTable.onTableUpdated += OnScoreTableUpdated;
        ProfilePictureCache.onCached += OnProfilePictureCached;
        SocialGamingManager.system.onAuthenticated += OnSocialGamingOnAuthenticated;
        FacebookMe.onBecameValid += OnFacebookMeBecameValid;

        facebookLoginButton.onTouchEnded += OnFacebookButton;

        if (_socialGamingLoginButton != null) {
            _socialGamingLoginButton.onTouchEnded += OnSocialGamingButton;
        }
    }

    void OnDestroy() {
        ScoreTable.onTableUpdated -= OnScoreTableUpdated;
        ProfilePictureCache.onCached -= OnProfilePictureCached;
        FacebookMe.onBecameValid -= OnFacebookMeBecameValid;
    }

    void OnScoreTableUpdated() {
        // Events can fire while the tab is inactive; painting is then skipped, and
        // UITab_Message_Show repaints regardless.
        if (gameObject.activeInHierarchy) {
            Paint();
        }
    }

    void OnProfilePictureCached(bool success, ProfilePictureCache.CachedPicture cachedPicture) {
        if (gameObject.activeInHierarchy) {
            Paint();
        }
    }

    void OnSocialGamingOnAuthenticated(bool isAuthenticated) {
        if (gameObject.activeInHierarchy) {
            Paint();
        }
    }

    void OnFacebookMeBecameValid() {
        if (gameObject.activeInHierarchy) {
            Paint();
        }
    }

    void OnFacebookPopupResult(FacebookPopupResult result) {
        if (result == FacebookPopupResult.Reward) {
            // The reward is granted only when the result is DidLoginForReadOnly and
            // hadFBLoginReward is false; the flag is then set and saved, so a later login cannot
            // grant it again.
            FacebookLogin.instance.Login(loginResult => {
                // We got the public permissions or were already logged in with
                // them then award any reward (that hasn't already been awarded).
                if (loginResult == FacebookLoginResult.DidLoginForReadOnly &&
                    !PersistentData.lifetime.hadFBLoginReward) {
                    // Increase the players spanners.
                    int reward = Config.misc.facebookLoginReward;
                    Currency.instance.IncreaseBy(CurrencyType.Spanners, reward);
                    NotificationHelper.Spanners(reward);

                    PersistentData.lifetime.hadFBLoginReward = true;
                    PersistentData.instance.Save(true);
                }
            });
        } else {
            // Nothing
        }
    }

    void OnFacebookButton(Button button, MyTouch touch) {
        // Hides the button and repaints before showing the popup, so the list moves up while the
        // popup is open.
        facebookLoginButton.isVisible = false;
        Paint();

        // Tells the popup whether the one-time reward is still available.
        FacebookPopup.instance.reward = !PersistentData.lifetime.hadFBLoginReward;
        FacebookPopup.instance.Show(OnFacebookPopupResult);
    }

    void OnSocialGamingButton(Button button, MyTouch touch) {
        _socialGamingLoginButton.isVisible = false;
        Paint();
    }

    void Paint() {
        // Paint starts by restoring the list root's default position, so each 145 shift below
        // applies once per paint rather than piling up.
        bool showFBLoginButton = false;
        bool showSocialLoginButton = false;

        // Reset the list position.
        _scoreListRoot.localPosition = _scoreListRootDefaultPos;

        // The button stays only if no press has hidden it and a FacebookLogin instance exists
        // without publish permissions. Once hidden here, it stays hidden on later paints until
        // UITab_Message_Show sets isVisible again.
        showFBLoginButton =
            facebookLoginButton.isVisible &&
            FacebookLogin.hasInstance && !FacebookLogin.instance.hasPublishPermissions;

        // Show/hide Facebook login button and reward if it was never awarded.
        if (showFBLoginButton) {
            facebookLoginButton.isVisible = true;
            facebookLoginButton.localPosition = _facebookLoginButtonDefaultPos;
        } else {
            facebookLoginButton.isVisible = false;
            Vector3 scoreListRootPos = _scoreListRoot.localPosition;
            // Each hidden login button moves the list up by 145 units; with both hidden the list
            // sits 290 above its default.
            scoreListRootPos.y += 145.0f;
            _scoreListRoot.localPosition = scoreListRootPos;
        }

        facebookLoginButtonLabel.visible = facebookLoginButton.isVisible;
        // The reward icon appears only with the button and only while hadFBLoginReward is false.
        facebookRewardIcon.gameObject.SetActive(facebookLoginButton.isVisible && !PersistentData.lifetime.hadFBLoginReward);

        // Show/hide social login (only the Game Center button for now).
        if (showSocialLoginButton) {
            _socialGamingLoginButton.isVisible = true;
            _socialGamingLoginButtonLabel.visible = true;
            _socialGamingLoginButton.localPosition = _socialGamingLoginButtonDefaultPos;
            if (!showFBLoginButton) {
                // When the social button shows but the other login button is hidden, it moves up
                // 145 into the freed slot.
                _socialGamingLoginButton.localPositionY += 145.0f;
            }
        } else {
            // The null check covers the destroyed social button, whose fields Start left null.
            if (_socialGamingLoginButton != null) {
                _socialGamingLoginButton.isVisible = false;
                _socialGamingLoginButtonLabel.visible = false;
            }
            Vector3 scoreListRootPos = _scoreListRoot.localPosition;
            scoreListRootPos.y += 145.0f;
            _scoreListRoot.localPosition = scoreListRootPos;
        }

        // Paint the player scores.
        List<ScoreTable.TableEntry> scores = ScoreTable.instance.tableEntryList;
        // Rows are laid 180 units apart, downward from y 0. After n shown entries scoreListY is
        // -180n; for example, 10 entries give -1800.
        int numScores = scores.Count;
        float scoreListY = 0.0f;
        float scoreSpacingY = 180.0f;

        for (int i = 0; i < _mateScores.Length; i++) {
            MateScore ms = _mateScores[i];
            if (i < numScores) {
                ScoreTable.TableEntry tableEntry = scores[i];
                ms.visible = true;
                ms.nameText.SetText(tableEntry.name);
                ms.scoreText.SetText(tableEntry.score.ToString());

                // Try and find who the entry relates to so we can find their associated profile picture.
                ProfilePictureCache.CachedPicture cachedPicture = null;

                // Social entries get the blue name colour, others with a social id red, and the
                // rest the rows' own colour.
                if (tableEntry.social) {
                    ms.nameText.SetColor(nameColourBlue);
                    // A cache miss leaves cachedPicture null, and the row falls back to
                    // defaultTexture below.
                    cachedPicture = ProfilePictureCache.instance.FindCachedPicture(tableEntry.socialId);
                } else {
                    // Add the ID if there is on.
                    if (tableEntry.socialId.Length > 0) {
                        ms.nameText.SetColor(nameColourRed);
                        cachedPicture = ProfilePictureCache.instance.FindCachedPicture(tableEntry.socialId);
                    } else {
                        ms.nameText.SetColor(_nameColourDefault);
                    }
                }
                if (cachedPicture != null) {
                    // Each MateScore owns its own material instance, made in its Awake, so setting
                    // mainTexture changes only this row.
                    ms.pic.meshRenderer.material.mainTexture = cachedPicture.texture;

                } else {
                    ms.pic.meshRenderer.material.mainTexture = defaultTexture;
                }

                ms.localPositionY = scoreListY;
                scoreListY -= scoreSpacingY;
            } else {
                // Rows past the entry count are hidden rather than destroyed, so a later paint can
                // reuse them.
                ms.visible = false;
            }
        }

        // Set the cameras scroll minimum according to whats on the screen.
        if (location == UI.Id.Mates) {
            const float facebookLoginButtonOffset = 1000f;

            // Includes the list root's current y, so every 145 shift above also raises the scroll
            // limit.
            float mateListTabOffset = 360.0f + _scoreListRoot.localPosition.y;

            // Example: with 10 entries, both buttons hidden and a default root y of 0, the root
            // sits at 290. mateListTabOffset is 650 and min = Min(0, -1800 + 1650) = -150. With
            // few entries the sum is positive and min clamps to 0.
            cameraScroller.min = Mathf.Min(0.0f, scoreListY + (facebookLoginButtonOffset + mateListTabOffset));
        } else if (location == UI.Id.Score) {
            const float facebookLoginButtonOffset = 350f;

            float mateListTabOffset = 360.0f + _scoreListRoot.localPosition.y;

            // Same formula with a 350 base, giving a limit 650 lower than the Mates case for the
            // same list.
            cameraScroller.min = Mathf.Min(0.0f, scoreListY + (facebookLoginButtonOffset + mateListTabOffset));
        }
    }

    void UITab_Message_Show() {
        // Makes the login button eligible again each time this runs; Paint still hides it if the
        // login state rules it out.
        facebookLoginButton.isVisible = true;

        // The paint below uses whatever tableEntryList holds after this call.
        ScoreTable.instance.UpdateTable();

        Paint();
    }

    void UITab_Message_Refresh() {
        Paint();
    }
}
